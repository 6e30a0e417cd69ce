/*
 * Reads a BIG_FILE_BRUT asset through the XNA content pipeline. The header has five 32-bit values,
 * and the third one is the image count. One entry per image follows, with the byte size, one
 * skipped int and a 256-byte zero-padded UTF-8 name. The image blocks come next in the same order,
 * and each one is decoded into a CLASS_SPR_LOAD on the graphics device taken from the
 * ContentManager's services, so m_names and m_sprites share indexes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GameLibrary.LowLevel
{
    public class BigFileBrutContentReader : ContentTypeReader<BIG_FILE_BRUT>
    {
        private static byte[] imageData4;

        protected override BIG_FILE_BRUT Read(ContentReader input, BIG_FILE_BRUT existingInstance)
        {
            BIG_FILE_BRUT returned = BIG_FILE_BRUT.Default;
            List<uint> size = new List<uint>();


            input.ReadInt32();
            input.ReadInt32(); //NbSection
            int NBImages = input.ReadInt32();
            input.ReadInt32(); //content position
            input.ReadInt32();//-1

            for (int i = 0; i < NBImages; i++)
            {
                //Taille d/une image
                size.Add((UInt32)input.ReadInt32());
                input.ReadInt32(); // 0       

                byte[] bytes
                     = input.ReadBytes(256);
                string s = System.Text.Encoding.UTF8.GetString(bytes, 0, 256);
                // The name ends at its first zero byte; everything from there to the end of the
                // 256 bytes is removed.
                int nbrCharToRemove = (int)(s.Length - s.IndexOf('\0'));
                s = s.Remove(s.IndexOf('\0'), nbrCharToRemove);

                returned.m_names.Add(s);
            }

            for (int i = 0; i < NBImages; i++)
            {
                // Blocks are read in table order, using the sizes gathered in the first loop.
                imageData4 = input.ReadBytes((int)size[i]);

                GraphicsDevice gd = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;

                returned.m_sprites.Add(new CLASS_SPR_LOAD(imageData4, gd));
            }

            return returned;
        }
    }
}
