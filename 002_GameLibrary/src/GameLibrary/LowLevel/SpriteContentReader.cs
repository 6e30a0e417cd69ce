using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Reads a single sprite asset. Its payload is one entry laid out exactly as in a
    /// BigFileContentReader archive (node size, name, textures, info block), so any
    /// ContentManager can load a sprite on its own. With one texture, that texture is a sheet:
    /// frames of m_sprFrmWidth x m_sprFrmHeight left to right, wrapping to the next row.
    /// </summary>
    public class SpriteContentReader : ContentTypeReader<CLASS_SPR_LOAD>
    {
        protected override CLASS_SPR_LOAD Read(ContentReader _input, CLASS_SPR_LOAD _existingInstance)
        {
            GraphicsDevice device = ((IGraphicsDeviceService)_input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;

            // Node size and name only matter inside an archive.
            _input.ReadInt32();
            _input.ReadString();

            CLASS_SPR_LOAD sprite = new CLASS_SPR_LOAD(_input.ReadInt32());
            for (int t = 0; t < sprite.m_textures.Length; t++)
            {
                sprite.m_textures[t] = _input.ReadObject<Texture2D>();
            }

            // A single texture is a sheet of every frame, drawn by the sheet path; several
            // textures are one per frame, drawn as in an archive.
            sprite.m_sprBigFile = sprite.m_textures.Length > 1;

            int spriteInfosSize = _input.ReadInt32();
            sprite.ReadInfos(_input.ReadBytes(spriteInfosSize), device);

            return sprite;
        }
    }
}
