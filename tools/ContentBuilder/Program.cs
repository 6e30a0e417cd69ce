// ContentBuilder: writes the game's placeholder content as XNB files, from one plain text description.
//   dotnet ContentBuilder.dll <description.txt> <output Content folder> [font.ttf]
// Line format (one asset per line, '#' starts a comment, "{a,b}" in a name expands to several lines):
//   spr   NAME WxH [n=frames] [c=RRGGBB[AA]] [speed=F]   sprite (CLASS_SPR_LOAD): one flat colour, frames left to right
//   big   NAME                                           big file (BIG_FILE); the "spr" lines that follow, up to "end", go into it
//   tex   NAME WxH [c=RRGGBB[AA]]                        Texture2D of one flat colour
//   font  NAME SIZE                                      SpriteFont rasterised from DejaVu Sans, SIZE pixels per em
//   fx    NAME [param:kind ...] [tech=A,B]               Effect (MGFX, pass-through GLSL pixel shader); kinds: float float2 float3
//                                                        float4 bool int matrix texture, and arrays as float[15] float2[15]
//   sounds FILE.xml                                      one silent SoundEffect for every <Path> string of that Sounds.xml
//   songs  FILE.xml                                      one Song (XNB + silent .ogg beside it) for every <Path> of that Music.xml
//   def    NAME TEXT                                     "$NAME" in the lines below stands for TEXT
//   enums  FOLDER...                                     every "enum E { ... }" of the .cs files there: E.MEMBER may stand for a number below
//   zone   NAME [idmax=N]                                zone data (ZONE_CONTENT, ZoneContentReader); up to "end", one record a line:
//          KIND key=value ...                            KIND and its fields in file order: see ZoneLayouts (lists: a,b,1-5)
//   part   FILE GENERATORS SPRITE,SPRITE...              particle file (.wiipart, big-endian); up to "end", "gen INDICES key=value ..."
//                                                        lines set generator fields (GenFields), later lines win
//   map    FILE WxH                                      tile map (.akmap); up to "end": "solid X0-X1 Y0-Y1" tiles and
//                                                        "seg TYPE X1 Y1 X2 Y2" collision segments, put in the record of every tile
//   paths  FILE                                          paths (.wiipath, big-endian); up to "end": "path [flags=F] [speed=S] X,Y X,Y ..."
// Without c=, a sprite or texture takes a muted colour drawn from its name. FILE names are written as they are under the
// output Content folder (the code opens them with TitleContainer). In block lines "{a,b}" expands the whole line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using StbTrueTypeSharp;

static class Program
{
	const string R = "Microsoft.Xna.Framework.Content.";
	static string s_src, s_out, s_font;
	static int s_written, s_total;
	static Dictionary<string, string> s_defs = new Dictionary<string, string>();

	static int Main(string[] args)
	{
		if (args.Length < 2) { Console.Error.WriteLine("usage: ContentBuilder <description.txt> <output Content folder> [font.ttf]"); return 2; }
		s_src = Path.GetDirectoryName(Path.GetFullPath(args[0]));
		s_out = args[1];
		s_font = args.Length > 2 ? args[2] : "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		BigFile big = null;
		Block block = null;
		int lineNo = 0;
		foreach (string raw in File.ReadAllLines(args[0]))
		{
			lineNo++;
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			try
			{
				line = Regex.Replace(line, @"\$(\w+)", m => s_defs[m.Groups[1].Value]);
				string[] t = Tokens(line);
				if (t[0] == "def") { s_defs[t[1]] = line.Substring(line.IndexOf(t[1]) + t[1].Length).Trim(); continue; }
				if (block != null && t[0] != "end") { block.Lines.AddRange(Expand(line).Select(Tokens)); continue; }
				if (t[0] == "enums") { Enums(t.Skip(1)); continue; }
				if (t[0] == "zone" || t[0] == "part" || t[0] == "map" || t[0] == "paths") { block = new Block { Head = t }; continue; }
				if (t[0] == "end" && block != null) { block.Write(); block = null; continue; }
				if (t[0] == "big") { big = new BigFile(t[1]); continue; }
				if (t[0] == "end") { Write(big.Name, big.Xnb()); big = null; continue; }
				foreach (string name in Expand(t.Length > 1 ? t[1] : ""))
					Build(t[0], name, t.Skip(2).ToArray(), big);
			}
			catch (Exception e) { Console.Error.WriteLine(args[0] + ":" + lineNo + ": " + e.Message); return 1; }
		}
		if (big != null || block != null) { Console.Error.WriteLine(args[0] + ": " + (big != null ? big.Name : block.Head[1]) + " has no end"); return 1; }
		Console.WriteLine("ContentBuilder: " + s_total + " files, " + s_written + " written to " + s_out);
		return 0;
	}

	static void Build(string kind, string name, string[] p, BigFile big)
	{
		switch (kind)
		{
			case "spr":
				Spr s = new Spr(name, p);
				if (big != null) big.Add(s); else Write(name, s.Xnb());
				break;
			case "tex":
				(int w, int h) = Size(p[0]);
				Write(name, Xnb(new[] { R + "Texture2DReader" }, b => { b.Write7BitEncodedInt(1); Tex(b, w, h, Colour(name, p)); }));
				break;
			case "font": Write(name, Font(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture))); break;
			case "fx": Write(name, Effect(name, p)); break;
			case "sounds":
				foreach (string path in Paths(name, "string")) Write(path, Sound());
				break;
			case "songs":
				MemoryStream ogg = new MemoryStream();
				typeof(Program).Assembly.GetManifestResourceStream("silence.ogg").CopyTo(ogg);
				foreach (string path in Paths(name, "Path"))
				{
					Write(path, Xnb(new[] { R + "SongReader", R + "Int32Reader" }, b =>
					{ b.Write7BitEncodedInt(1); b.Write(Path.GetFileName(path) + ".ogg"); b.Write7BitEncodedInt(2); b.Write(10000); }));
					WriteFile(path + ".ogg", ogg.ToArray());
				}
				break;
			default: throw new Exception("unknown kind '" + kind + "'");
		}
	}

	// ---- helpers ----------------------------------------------------------------------------

	static string[] Tokens(string line) => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

	static IEnumerable<string> Expand(string s)
	{
		int a = s.IndexOf('{');
		if (a < 0) { yield return s; yield break; }
		int z = s.IndexOf('}', a);
		foreach (string alt in s.Substring(a + 1, z - a - 1).Split(','))
			foreach (string rest in Expand(s.Substring(z + 1)))
				yield return s.Substring(0, a) + alt + rest;
	}

	static string Arg(string[] p, string key, string def)
	{
		string v = p.FirstOrDefault(x => x.StartsWith(key + "="));
		return v == null ? def : v.Substring(key.Length + 1);
	}

	static (int, int) Size(string s)
	{
		string[] wh = s.Split('x');
		return (int.Parse(wh[0]), int.Parse(wh[1]));
	}

	/// <summary>Premultiplied RGBA of c=RRGGBB[AA], or a muted colour drawn from the name.</summary>
	static byte[] Colour(string name, string[] p)
	{
		string c = Arg(p, "c", null);
		if (c == null)
		{
			uint h = 2166136261;
			foreach (char ch in name) h = (h ^ ch) * 16777619;
			return new byte[] { (byte)(64 + h % 128), (byte)(64 + (h >> 8) % 128), (byte)(64 + (h >> 16) % 128), 255 };
		}
		byte[] rgba = new byte[4];
		for (int i = 0; i < 4; i++) rgba[i] = i * 2 < c.Length ? Convert.ToByte(c.Substring(i * 2, 2), 16) : (byte)255;
		for (int i = 0; i < 3; i++) rgba[i] = (byte)(rgba[i] * rgba[3] / 255);
		return rgba;
	}

	static IEnumerable<string> Paths(string xml, string element)
	{
		XElement root = XElement.Load(Path.Combine(s_src, xml));
		return root.Descendants(element).Where(e => !e.HasElements).Select(e => e.Value.Trim()).Distinct();
	}

	/// <summary>XNB container: header, reader list, no shared resources, then the primary object.</summary>
	static byte[] Xnb(string[] readers, Action<BinaryWriter> body)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		b.Write7BitEncodedInt(readers.Length);
		foreach (string r in readers) { b.Write(r); b.Write(0); }
		b.Write7BitEncodedInt(0);
		body(b);
		byte[] payload = ms.ToArray();
		MemoryStream o = new MemoryStream();
		BinaryWriter w = new BinaryWriter(o);
		w.Write(Encoding.ASCII.GetBytes("XNBd"));
		w.Write((byte)5); w.Write((byte)0);
		w.Write(10 + payload.Length);
		w.Write(payload);
		return o.ToArray();
	}

	/// <summary>Texture2DReader payload, SurfaceFormat.Color, one level.</summary>
	static void Tex(BinaryWriter b, int w, int h, byte[] rgba)
	{
		b.Write(0); b.Write(w); b.Write(h); b.Write(1);
		b.Write(w * h * 4);
		byte[] px = new byte[w * h * 4];
		for (int i = 0; i < px.Length; i++) px[i] = rgba[i & 3];
		b.Write(px);
	}

	static void Write(string name, byte[] data) => WriteFile(name + ".xnb", data);

	/// <summary>Writes only what changed, so an unchanged file keeps its date.</summary>
	static void WriteFile(string rel, byte[] data)
	{
		string path = Path.Combine(s_out, rel);
		s_total++;
		if (File.Exists(path) && File.ReadAllBytes(path).AsSpan().SequenceEqual(data)) return;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
		s_written++;
	}

	// ---- sounds -----------------------------------------------------------------------------

	/// <summary>100 ms of silence, 22050 Hz mono 16-bit PCM.</summary>
	static byte[] Sound()
	{
		const int rate = 22050, samples = rate / 10;
		return Xnb(new[] { R + "SoundEffectReader" }, b =>
		{
			b.Write7BitEncodedInt(1);
			b.Write(18);
			b.Write((short)1); b.Write((short)1); b.Write(rate); b.Write(rate * 2); b.Write((short)2); b.Write((short)16); b.Write((short)0);
			b.Write(samples * 2); b.Write(new byte[samples * 2]);
			b.Write(0); b.Write(samples); b.Write(100);
		});
	}

	// ---- fonts ------------------------------------------------------------------------------

	/// <summary>ASCII 32-126, Latin-1 160-255 and a few typographic marks; '?' is the default character.</summary>
	static readonly int[] Chars = Enumerable.Range(32, 95).Concat(Enumerable.Range(160, 96))
		.Concat(new[] { 0x152, 0x153, 0x2013, 0x2014, 0x2018, 0x2019, 0x201C, 0x201D, 0x2022, 0x2026, 0x20AC, 0x2122 }).ToArray();

	static unsafe byte[] Font(float size)
	{
		StbTrueType.stbtt_fontinfo f = StbTrueType.CreateFont(File.ReadAllBytes(s_font), 0);
		float scale = StbTrueType.stbtt_ScaleForMappingEmToPixels(f, size);
		int asc, desc, gap;
		StbTrueType.stbtt_GetFontVMetrics(f, &asc, &desc, &gap);
		int baseline = (int)Math.Ceiling(asc * scale), lineSpacing = (int)Math.Ceiling((asc - desc + gap) * scale);
		int texW = size > 40 ? 1024 : 512, x = 1, y = 1, rowH = 0;
		var glyphs = new List<(int x, int y, int w, int h, int x0, int y0, int adv, int cp)>();
		foreach (int cp in Chars)
		{
			int adv, lsb, x0, y0, x1, y1;
			StbTrueType.stbtt_GetCodepointHMetrics(f, cp, &adv, &lsb);
			StbTrueType.stbtt_GetCodepointBitmapBox(f, cp, scale, scale, &x0, &y0, &x1, &y1);
			int w = Math.Max(x1 - x0, 1), h = Math.Max(y1 - y0, 1);
			if (x + w + 1 > texW) { x = 1; y += rowH + 1; rowH = 0; }
			glyphs.Add((x, y, w, h, x0, y0, (int)Math.Round(adv * scale), cp));
			x += w + 1;
			rowH = Math.Max(rowH, h);
		}
		int texH = y + rowH + 1;
		byte[] alpha = new byte[texW * texH];
		fixed (byte* a = alpha)
			foreach (var g in glyphs)
				StbTrueType.stbtt_MakeCodepointBitmap(f, a + g.y * texW + g.x, g.w, g.h, texW, scale, scale, g.cp);
		string[] readers = { R + "SpriteFontReader", R + "Texture2DReader", R + "ListReader`1[[Microsoft.Xna.Framework.Rectangle, MonoGame.Framework]]",
			R + "RectangleReader", R + "ListReader`1[[System.Char, System.Private.CoreLib]]", R + "CharReader",
			R + "ListReader`1[[Microsoft.Xna.Framework.Vector3, MonoGame.Framework]]", R + "Vector3Reader" };
		return Xnb(readers, b =>
		{
			b.Write7BitEncodedInt(1);
			b.Write7BitEncodedInt(2);
			b.Write(0); b.Write(texW); b.Write(texH); b.Write(1); b.Write(texW * texH * 4);
			foreach (byte v in alpha) { b.Write(v); b.Write(v); b.Write(v); b.Write(v); }
			b.Write7BitEncodedInt(3); b.Write(glyphs.Count);
			foreach (var g in glyphs) { b.Write(g.x); b.Write(g.y); b.Write(g.w); b.Write(g.h); }
			b.Write7BitEncodedInt(3); b.Write(glyphs.Count);
			foreach (var g in glyphs) { b.Write(0); b.Write(baseline + g.y0); b.Write(g.adv); b.Write(lineSpacing); }
			b.Write7BitEncodedInt(5); b.Write(glyphs.Count);
			foreach (var g in glyphs) b.Write((char)g.cp);
			b.Write(lineSpacing); b.Write(0f);
			b.Write7BitEncodedInt(7); b.Write(glyphs.Count);
			foreach (var g in glyphs) { b.Write((float)g.x0); b.Write((float)g.w); b.Write((float)(g.adv - g.x0 - g.w)); }
			b.Write(true); b.Write('?');
		});
	}

	// ---- effects ----------------------------------------------------------------------------

	const string PassThrough = "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n" +
		"uniform sampler2D ps_s0;\nvarying vec4 vFrontColor;\nvarying vec4 vTexCoord0;\n" +
		"void main()\n{\n\tgl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;\n}\n";

	/// <summary>MGFX v10 for OpenGL: one pixel shader, the named parameters (plus the sampler's texture), one pass per technique.</summary>
	static byte[] Effect(string name, string[] p)
	{
		var pars = p.Where(x => x.Contains(':')).Select(x => x.Split(':')).ToList();
		pars.Add(new[] { "__ps_s0", "texture" });
		string[] techs = Arg(p, "tech", Path.GetFileName(name)).Split(',');
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		b.Write(0);                                             // constant buffers
		b.Write(1);                                             // shaders
		b.Write(false);
		byte[] glsl = Encoding.ASCII.GetBytes(PassThrough);
		b.Write(glsl.Length); b.Write(glsl);
		b.Write((byte)1);                                       // sampler: 2D, texture slot 0, sampler slot 0, no state
		b.Write((byte)0); b.Write((byte)0); b.Write((byte)0); b.Write(false);
		b.Write("ps_s0"); b.Write((byte)(pars.Count - 1));
		b.Write((byte)0); b.Write((byte)0);                     // constant buffer indices, vertex attributes
		b.Write(pars.Count);
		foreach (string[] par in pars) Param(b, par[0], par[1]);
		b.Write(techs.Length);
		foreach (string t in techs)
		{
			b.Write(t); b.Write(0);
			b.Write(1); b.Write("P0"); b.Write(0);
			b.Write(-1); b.Write(0);                            // no vertex shader, pixel shader 0
			b.Write(false); b.Write(false); b.Write(false);     // no blend, depth or rasterizer state
		}
		byte[] body = ms.ToArray();
		int key = 17;
		foreach (byte v in Encoding.UTF8.GetBytes(name).Concat(body)) key = key * 31 + v;
		MemoryStream o = new MemoryStream();
		BinaryWriter w = new BinaryWriter(o);
		w.Write(Encoding.ASCII.GetBytes("MGFX")); w.Write((byte)10); w.Write((byte)0); w.Write(key);
		w.Write(body);
		w.Write(Encoding.ASCII.GetBytes("MGFX"));
		byte[] mgfx = o.ToArray();
		return Xnb(new[] { R + "EffectReader" }, x => { x.Write7BitEncodedInt(1); x.Write(mgfx.Length); x.Write(mgfx); });
	}

	/// <summary>One effect parameter: class, type, name, semantic, annotations, rows, columns, elements, members, values.</summary>
	static void Param(BinaryWriter b, string name, string kind)
	{
		int n = 0, br = kind.IndexOf('[');
		if (br >= 0) { n = int.Parse(kind.Substring(br + 1, kind.Length - br - 2)); kind = kind.Substring(0, br); }
		(byte cls, byte type, byte rows, byte cols) = kind switch
		{
			"float" => ((byte)0, (byte)3, (byte)1, (byte)1),
			"float2" => ((byte)1, (byte)3, (byte)1, (byte)2),
			"float3" => ((byte)1, (byte)3, (byte)1, (byte)3),
			"float4" => ((byte)1, (byte)3, (byte)1, (byte)4),
			"bool" => ((byte)0, (byte)1, (byte)1, (byte)1),
			"int" => ((byte)0, (byte)2, (byte)1, (byte)1),
			"matrix" => ((byte)2, (byte)3, (byte)4, (byte)4),
			"texture" => ((byte)3, (byte)7, (byte)0, (byte)0),
			_ => throw new Exception("unknown parameter kind '" + kind + "'")
		};
		b.Write(cls); b.Write(type); b.Write(name); b.Write(""); b.Write(0); b.Write(rows); b.Write(cols);
		b.Write(n);
		for (int i = 0; i < n; i++) Param(b, "", kind);
		b.Write(0);
		if (n == 0 && cls != 3)
			for (int i = 0; i < rows * cols; i++) b.Write(0f);
	}

	// ---- sprites and big files (CLASS_SPR_LOAD, BIG_FILE) ------------------------------------

	class Spr
	{
		public string Name;
		public int W, H, Frames;
		public float Speed;
		public byte[] Rgba;

		public Spr(string name, string[] p)
		{
			Name = name;
			(W, H) = Size(p[0]);
			Frames = int.Parse(Arg(p, "n", "1"));
			Speed = float.Parse(Arg(p, "speed", "4"), System.Globalization.CultureInfo.InvariantCulture);
			Rgba = Colour(name, p);
		}

		public byte[] Xnb() => Program.Xnb(new[] { "GameLibrary.LowLevel.SpriteContentReader, GameLibrary", R + "Texture2DReader" },
			b => { b.Write7BitEncodedInt(1); Entry(b); });

		/// <summary>One sprite entry (SPRITE_LAYOUT.md): node size, name, one texture per frame, info block.</summary>
		public void Entry(BinaryWriter b)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter n = new BinaryWriter(ms);
			n.Write(Frames);
			for (int f = 0; f < Frames; f++) { n.Write7BitEncodedInt(2); Tex(n, W, H, Rgba); }
			short w = (short)W, h = (short)H;
			short[] head = { (short)Frames, 0, 0, 0 };
			MemoryStream im = new MemoryStream();
			BinaryWriter i = new BinaryWriter(im);
			i.Write(0); i.Write(1);
			foreach (short v in head) i.Write(v);
			i.Write(W); i.Write(H); i.Write((short)0); i.Write((short)0);
			i.Write(Speed); i.Write(0);
			foreach (short v in new short[] { 0, -1, 0, 0, 0, 0, w, h, 0, 0, w, h, (short)(w / 2), (short)(h / 2), (short)(Math.Min(w, h) / 2),
				(short)(w / 2), (short)(h / 2), (short)(Math.Min(w, h) / 2) }) i.Write(v);
			for (int f = 0; f < Frames; f++) { i.Write((short)(-w / 2)); i.Write((short)(-h / 2)); i.Write(w); i.Write(h); }
			i.Write(0f); i.Write(0f); i.Write(0f);
			n.Write((int)im.Length); n.Write(im.ToArray());
			b.Write((int)ms.Length); b.Write(Name); b.Write(ms.ToArray());
		}
	}

	class BigFile
	{
		public string Name;
		List<Spr> m_sprites = new List<Spr>();
		public BigFile(string name) { Name = name; }
		public void Add(Spr s) { m_sprites.Add(s); }
		public byte[] Xnb() => Program.Xnb(new[] { "GameLibrary.LowLevel.BigFileContentReader, GameLibrary", R + "Texture2DReader" },
			b => { b.Write7BitEncodedInt(1); b.Write(m_sprites.Count); foreach (Spr s in m_sprites) s.Entry(b); });
	}

	// ---- enums and values of the data blocks -------------------------------------------------

	static readonly Dictionary<string, long?> s_enums = new Dictionary<string, long?>();

	/// <summary>E.MEMBER → value for every enum of the .cs files under the folders (null when two files disagree).</summary>
	static void Enums(IEnumerable<string> dirs)
	{
		foreach (string file in dirs.SelectMany(d => Directory.GetFiles(Path.Combine(s_src, d), "*.cs", SearchOption.AllDirectories)))
		{
			string text = Regex.Replace(File.ReadAllText(file), @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline);
			foreach (Match m in Regex.Matches(text, @"\benum\s+(\w+)[^{;]*\{([^}]*)\}"))
			{
				long? v = -1;
				foreach (string[] nv in m.Groups[2].Value.Split(',').Select(x => x.Split('=')).Where(x => x[0].Trim().Length > 0))
				{
					string e = m.Groups[1].Value + ".";
					v = nv.Length == 1 ? v + 1 : Regex.IsMatch(nv[1].Trim(), @"^(0x[0-9A-Fa-f]+|-?\d+)$") ? (long)Num(nv[1].Trim())
						: s_enums.GetValueOrDefault(e + nv[1].Trim());
					string key = e + nv[0].Trim();
					s_enums[key] = s_enums.TryGetValue(key, out long? old) && old != v ? null : v;
				}
			}
		}
	}

	/// <summary>A number: decimal, 0x hexadecimal, or E.MEMBER of a read enum; A|B ORs them.</summary>
	static double Num(string s)
	{
		if (s.Contains('|')) return s.Split('|').Aggregate(0L, (r, x) => r | (long)Num(x));
		if (s.StartsWith("0x")) return Convert.ToInt64(s.Substring(2), 16);
		if (char.IsLetter(s[0]))
			return s_enums.GetValueOrDefault(s) ?? throw new Exception("unknown or ambiguous enum value '" + s + "'");
		return double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>A list a,b,... where N-M stands for every integer from N to M.</summary>
	static IEnumerable<long> List(string s) => s.Length == 0 ? Enumerable.Empty<long>() : s.Split(',').SelectMany(x =>
	{
		Match r = Regex.Match(x, @"^(\d+)-(\d+)$");
		return r.Success ? Enumerable.Range(int.Parse(r.Groups[1].Value), int.Parse(r.Groups[2].Value) - int.Parse(r.Groups[1].Value) + 1).Select(i => (long)i)
			: new[] { (long)Num(x) };
	});

	static Dictionary<string, string> Fields(IEnumerable<string> t, string[] known)
	{
		var d = new Dictionary<string, string>();
		foreach (string kv in t)
		{
			int eq = kv.IndexOf('=');
			string k = eq < 0 ? kv : kv.Substring(0, eq);
			if (!known.Contains(k)) throw new Exception("unknown field '" + k + "' (known: " + string.Join(" ", known) + ")");
			d[k] = eq < 0 ? "" : kv.Substring(eq + 1);
		}
		return d;
	}

	class Block
	{
		public string[] Head;
		public List<string[]> Lines = new List<string[]>();
		public void Write()
		{
			switch (Head[0])
			{
				case "zone": Program.Write(Head[1], Zone(Head.Skip(2), Lines)); break;
				case "part": WriteFile(Head[1], Particles(int.Parse(Head[2]), Head[3].Split(','), Lines)); break;
				case "map": WriteFile(Head[1], Map(Size(Head[2]), Lines)); break;
				case "paths": WriteFile(Head[1], PathFile(Lines)); break;
			}
		}
	}

	// ---- zone data (ZONE_CONTENT, GAME/Loading/ZoneContentReader.cs and the *_LOAD structs) -----

	/// <summary>Sections in file order; each record is "int32 size ; fields", each field "name:kind[=default]":
	/// s int32 length + UTF-8, i int32, h int16, f float, b bool, I/H int32 count + int32/int16 items (little-endian).</summary>
	static readonly (string Kind, string Layout)[] ZoneLayouts =
	{
		("pattern", "sprite:s n:i freq:i path:i diff:i"),
		("enemy", "key:s sprite:s z:f speed:f rot:f life:i=1 force:i=1 grav:f gravangle:i=270 range:i flip:b respawn:i shot:i=-1 shotx:i shoty:i " +
			"homing:b death:i=-1 deathx:i deathy:i reward:i eatshit:b boss:b actions:H prio:H deco:I decox:I decoy:I " +
			"foot:h footpart:i=-1 footx:i footy:i parttypes:I partcoll:H partresp:I partx:I party:I"),
		("trap", "key:s sprite:s type:h rot:f force:i life:i=1 z:f range:i shot:i=-1 shotx:i shoty:i homing:b deco:i=-1 decox:i decoy:i " +
			"death:i=-1 deathx:i deathy:i actions:H prio:H adeco:I adecox:I adecoy:I foot:h footpart:i=-1 footx:i footy:i " +
			"onenemies:h enemiespart:i=-1 enemiesx:i enemiesy:i parttypes:I partcoll:H partresp:I partx:I party:I"),
		("collectibletype", "key:s sprite:s deco:i=-1 decox:i decoy:i death:i=-1 deathx:i deathy:i reward:h"),
		("collectible", "key:s id:i x:f y:f z:f respawn:f delay:f upgrade:i"),
		("decorationtype", "key:s sprite:s"),
		("decoration", "key:s id:i background:b x:f y:f z:f deco:i=-1 decox:i decoy:i scale:f=1 angle:i rot:f parallax:f flip:b"),
		("door", "x:f y:f freq:i delay:f upgrade:i patterns:I"),
		("slot", "id:i sprite:s x:f y:f z:f"),
		("wall", "id:i sprite:s x:f y:f z:f upgrade:i horizontal:b"),
		("pipe", "id:i sprite:s x:f y:f z:f part:i=-1 reload:i"),
	};

	static byte[] Zone(IEnumerable<string> head, List<string[]> lines)
	{
		foreach (string[] l in lines)
			if (!ZoneLayouts.Any(z => z.Kind == l[0])) throw new Exception("unknown zone record '" + l[0] + "'");
		return Xnb(new[] { "DradaRa.GAME.Loading.ZoneContentReader, POOF" }, b =>
		{
			b.Write7BitEncodedInt(1);
			b.Write((int)Num(Fields(head, new[] { "idmax" }).GetValueOrDefault("idmax", "0")));
			foreach (var (kind, layout) in ZoneLayouts)
			{
				var recs = lines.Where(l => l[0] == kind).ToList();
				b.Write(recs.Count);
				if (kind == "decoration") b.Write(recs.Count);       // capacity hint of the decoration list
				foreach (string[] l in recs)
				{
					byte[] r = Record(layout, l.Skip(1));
					// Patterns, enemies, traps and collectibles are read into a shared 2048-byte buffer.
					if (r.Length > 2048 && Array.FindIndex(ZoneLayouts, z => z.Kind == kind) <= 4) throw new Exception(kind + " record over 2048 bytes");
					b.Write(r.Length); b.Write(r);
				}
			}
		});
	}

	static byte[] Record(string layout, IEnumerable<string> t)
	{
		string[] fields = layout.Split(' ');
		var v = Fields(t, fields.Select(f => f.Split(':')[0]).ToArray());
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		foreach (string f in fields)
		{
			string[] nk = f.Split(':', '=');
			string val = v.GetValueOrDefault(nk[0], nk.Length > 2 ? nk[2] : nk[1] == "s" || char.IsUpper(nk[1][0]) ? "" : "0");
			switch (nk[1])
			{
				case "s": byte[] u = Encoding.UTF8.GetBytes(val); b.Write(u.Length); b.Write(u); break;
				case "i": b.Write((int)Num(val)); break;
				case "h": b.Write((short)Num(val)); break;
				case "f": b.Write((float)Num(val)); break;
				case "b": b.Write(val == "" || val == "1" || val == "true"); break;
				case "I": long[] li = List(val).ToArray(); b.Write(li.Length); foreach (long x in li) b.Write((int)x); break;
				case "H": long[] lh = List(val).ToArray(); b.Write(lh.Length); foreach (long x in lh) b.Write((short)x); break;
			}
		}
		return ms.ToArray();
	}

	// ---- particles (.wiipart, CLASS_PARTICULE.Ark_PartLoadStream): big-endian, version 8 -------

	/// <summary>Generator fields "name:offset:kind" in the 448-byte record (h int16, i/u int32, f float) and their defaults:
	/// one burst (TimeActif 1, TimePause -1) of one particle of sprite 1 living 60 frames, still, scale and alpha 1, no
	/// animation, no recursion, type 1 (PARTICULE_TYPE_DEFAULT).</summary>
	const string GenFields = "spr:4:i x:16:f y:20:f angle:28:f angstop:32:f anginc:36:f nb:48:h freq:50:h actif:56:h pause:58:h max:70:h " +
		"zfar:76:f znear:80:f radius:84:f flg:88:u flg2:92:u speed:108:f gravangle:152:f grav:156:f life:166:h speedmin:180:f speedmax:184:f " +
		"scalexmin:192:f scaleymin:196:f scalexmax:200:f scaleymax:204:f alphamin:216:f alphamax:220:f frmstop:234:h anm:240:f force:254:h " +
		"recstart:362:h recend:364:h recinter:366:h type:388:u";
	const string GenDefaults = "spr=1 nb=1 freq=1 actif=1 pause=-1 max=8 zfar=600 znear=600 speed=1 life=60 scalexmin=1 scaleymin=1 " +
		"scalexmax=1 scaleymax=1 alphamin=1 alphamax=1 frmstop=-1 anm=-1 recstart=-1 recend=-1 recinter=-1 type=1";

	static byte[] Particles(int count, string[] sprites, List<string[]> lines)
	{
		var fields = GenFields.Split(' ').Select(f => f.Split(':')).ToDictionary(f => f[0], f => (Off: int.Parse(f[1]), Kind: f[2]));
		var gens = Enumerable.Range(0, count).Select(_ => new byte[448]).ToArray();
		foreach (string[] l in new[] { ("gen 0-" + (count - 1) + " " + GenDefaults).Split(' ') }.Concat(lines))
		{
			if (l[0] != "gen") throw new Exception("unknown particle line '" + l[0] + "'");
			var v = Fields(l.Skip(2), fields.Keys.ToArray());
			foreach (long g in List(l[1]))
				foreach (var kv in v)
				{
					var (off, kind) = fields[kv.Key];
					byte[] x = kind == "h" ? BitConverter.GetBytes((short)Num(kv.Value)) : kind == "f" ? BitConverter.GetBytes((float)Num(kv.Value))
						: BitConverter.GetBytes((uint)(long)Num(kv.Value));
					Array.Reverse(x);
					x.CopyTo(gens[g], off);
				}
		}
		foreach (byte[] g in gens)
			if (BitConverter.ToInt16(new[] { g[51], g[50] }) <= 0) throw new Exception("a generator with freq <= 0 hangs the game");
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		foreach (int h in new[] { 0, 8, count, 0, sprites.Length, 0, 0, 0 }) b.Write(BitConverter.GetBytes(h).Reverse().ToArray());
		foreach (string s in sprites) { byte[] n = new byte[64]; Encoding.UTF8.GetBytes(s).CopyTo(n, 0); b.Write(n); }
		foreach (byte[] g in gens) b.Write(g);
		return ms.ToArray();
	}

	// ---- tile map (.akmap, CLASS_TILES): little-endian ------------------------------------------

	/// <summary>64-byte header, one 4-byte tile a cell (description 1 = solid, 0 = empty), then one 744-byte collision record
	/// a cell holding every "seg" (for CLASS_COL, which reads the record of the tile under the actor; particle counts 0).</summary>
	static byte[] Map((int W, int H) size, List<string[]> lines)
	{
		byte[] tiles = new byte[size.W * size.H];
		var segs = new List<float[]>();
		foreach (string[] l in lines)
			if (l[0] == "solid")
			{
				long[] x = List(l[1]).ToArray(), y = List(l[2]).ToArray();
				foreach (long j in y) foreach (long i in x) tiles[j * size.W + i] = 1;
			}
			else if (l[0] == "seg") segs.Add(l.Skip(1).Select(x => (float)Num(x)).ToArray());
			else throw new Exception("unknown map line '" + l[0] + "'");
		if (segs.Count > 30) throw new Exception("at most 30 collision segments");
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		foreach (int h in new[] { 1, 0, 64, 64, size.W * 64, size.W, size.H, 1, 1, 1, size.W * 64, size.H * 64, 0, 0, 0, 0 }) b.Write(h);
		foreach (byte t in tiles) { b.Write(t); b.Write((byte)0); b.Write((short)0); }
		for (int c = 0; c < tiles.Length; c++)
		{
			foreach (int n in new[] { segs.Count, 0, 0, 0, 0, 0 }) b.Write(n);
			for (int j = 0; j < 30; j++)
			{
				float[] s = j < segs.Count ? segs[j] : new float[5];
				b.Write(24); b.Write((int)s[0]); b.Write(s[1]); b.Write(s[2]); b.Write(s[3]); b.Write(s[4]);
			}
		}
		return ms.ToArray();
	}

	// ---- paths (.wiipath, CLASS_PATH.Ark_PthLoad): big-endian ---------------------------------

	/// <summary>Header (version 1, path count), then per path its key count and play flags, and per key X, Y, rotation 0,
	/// alpha 1, scale 1, speed and key flags (KEY_FLIPH 0x2 on keys whose segment goes left).</summary>
	static byte[] PathFile(List<string[]> lines)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter b = new BinaryWriter(ms);
		void Be(object o) => b.Write((o is float f ? BitConverter.GetBytes(f) : BitConverter.GetBytes((int)o)).Reverse().ToArray());
		foreach (int h in new[] { 1, lines.Count, 0, 0 }) Be(h);
		foreach (string[] l in lines)
		{
			if (l[0] != "path") throw new Exception("unknown paths line '" + l[0] + "'");
			var v = Fields(l.Skip(1).Where(x => x.Contains('=')), new[] { "flags", "speed" });
			float[][] keys = l.Skip(1).Where(x => !x.Contains('=')).Select(x => x.Split(',').Select(c => (float)Num(c)).ToArray()).ToArray();
			Be(keys.Length); Be((int)Num(v.GetValueOrDefault("flags", "0")));
			for (int k = 0; k < keys.Length; k++)
			{
				Be(keys[k][0]); Be(keys[k][1]); Be(0f); Be(1f); Be(1f); Be((float)Num(v.GetValueOrDefault("speed", "2")));
				Be(k + 1 < keys.Length && keys[k + 1][0] < keys[k][0] ? 2 : 0);
			}
		}
		return ms.ToArray();
	}
}
