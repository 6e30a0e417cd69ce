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
// Without c=, a sprite or texture takes a muted colour drawn from its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using StbTrueTypeSharp;

static class Program
{
	const string R = "Microsoft.Xna.Framework.Content.";
	static string s_src, s_out, s_font;
	static int s_written, s_total;

	static int Main(string[] args)
	{
		if (args.Length < 2) { Console.Error.WriteLine("usage: ContentBuilder <description.txt> <output Content folder> [font.ttf]"); return 2; }
		s_src = Path.GetDirectoryName(Path.GetFullPath(args[0]));
		s_out = args[1];
		s_font = args.Length > 2 ? args[2] : "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		BigFile big = null;
		int lineNo = 0;
		foreach (string raw in File.ReadAllLines(args[0]))
		{
			lineNo++;
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				if (t[0] == "big") { big = new BigFile(t[1]); continue; }
				if (t[0] == "end") { Write(big.Name, big.Xnb()); big = null; continue; }
				foreach (string name in Expand(t.Length > 1 ? t[1] : ""))
					Build(t[0], name, t.Skip(2).ToArray(), big);
			}
			catch (Exception e) { Console.Error.WriteLine(args[0] + ":" + lineNo + ": " + e.Message); return 1; }
		}
		if (big != null) { Console.Error.WriteLine(args[0] + ": big file " + big.Name + " has no end"); return 1; }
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
}
