using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;

namespace DradaRa.GUI
{
	/// <summary>
	/// Menu element: a label and the value it holds (m_fnt). Made by ARKGUIMenu as
	/// - a carousel: the choice is an index into a list of texts, changed by left/right or a click;
	/// - a gauge: the choice is a number from 0 to a maximum, changed by left/right or a click on
	///   the gauge, the value shown in the middle of it;
	/// - an input: a row "label | value (m_fnt, m_spr behind) | second value (m_fnt2, m_spr2
	///   behind)" spread over a width, chosen by validate or a click.
	/// </summary>
	public class ARKGUIInput : ARKGUIComponent
	{
		private const int COLUMN_SPACE = 20;

		//
		// DATAS =================================================================================
		//
		public ARKGUIComponent m_label;
		public CLASS_FNT m_fnt2;
		public CLASS_SPR m_spr2;

		private string[] m_choices;		// carousel
		private int m_maxChoice;		// gauge: choice in 0..m_maxChoice
		private int m_width;			// gauge width, or input row width
		private int m_height;			// gauge height
		private bool m_isGauge;

		//
		// NON-STATIC FUNCTIONS ==================================================================
		//
		// carousel
		public ARKGUIInput(string label, string[] choices, string font, int charSpace, float scaleX, float scaleY)
		{
			m_choices = choices;
			Init(label, null, choices[0], font, charSpace, scaleX, scaleY);
		}

		// gauge
		public ARKGUIInput(string label, string font, int charSpace, float scaleX, float scaleY, int width, int height, int maxChoice)
		{
			m_isGauge = true;
			m_width = width;
			m_height = height;
			m_maxChoice = maxChoice;
			Init(label, null, "0", font, charSpace, scaleX, scaleY);
		}

		// input
		public ARKGUIInput(string label, string sprLabel, string text, CLASS_SPR spr, string text2, CLASS_SPR spr2, int width, string font, int charSpace, float scaleX, float scaleY)
		{
			m_width = width;
			m_spr = spr;
			m_spr2 = spr2;
			m_fnt2 = NewFontPC(0, font, charSpace);
			m_fnt2.m_fntScaleX = scaleX;
			m_fnt2.m_fntScaleY = scaleY;
			m_fnt2.Ark_FntSetText(text2);
			Init(label, sprLabel, text, font, charSpace, scaleX, scaleY);
		}

		private void Init(string label, string sprLabel, string text, string font, int charSpace, float scaleX, float scaleY)
		{
			m_label = new ARKGUIComponent(label, sprLabel, font, charSpace);
			m_label.SetScale(scaleX, scaleY);
			m_fnt = NewFontPC(0, font, charSpace);
			m_fnt.m_fntScaleX = scaleX;
			m_fnt.m_fntScaleY = scaleY;
			m_fnt.Ark_FntSetText(text);
			UpdateBoundingBox();
		}

		public override void Dispose()
		{
			base.Dispose();
			if(m_label != null)
			{
				m_label.Dispose();
				m_label = null;
			}
			if(m_fnt2 != null)
			{
				m_fnt2.Dispose();
				m_fnt2 = null;
			}
			if(m_spr2 != null)
			{
				m_spr2.Dispose();
				m_spr2 = null;
			}
		}

		/// <summary>
		/// Carousels and gauges: label ending left of x, value starting right of x. Inputs: the
		/// row of m_width centred on x, label on its left, values centred in its last two quarters.
		/// </summary>
		public override void SetPosition(float x, float y)
		{
			if(m_fnt2 != null)
			{
				float left = x - m_width / 2;
				m_label.m_fnt.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
				m_label.SetPosition(left, y);
				base.SetPosition(left + m_width * 5 / 8, y);
				m_fnt2.m_fntX = left + m_width * 7 / 8;
				m_fnt2.m_fntY = y;
				if(m_spr2 != null)
				{
					CenterSprite(m_spr2, m_fnt2.m_fntX, y);
				}
			}
			else
			{
				m_label.m_fnt.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_RIGHT);
				m_label.SetPosition(x - COLUMN_SPACE, y);
				if(m_isGauge)
				{
					base.SetPosition(x + COLUMN_SPACE + m_width / 2, y);
				}
				else
				{
					m_fnt.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
					base.SetPosition(x + COLUMN_SPACE, y);
				}
			}
			UpdateBoundingBox();
		}

		public override void SetScale(float scaleX, float scaleY)
		{
			m_label.SetScale(scaleX, scaleY);
			base.SetScale(scaleX, scaleY);
		}

		public override void SetZ(float newZ)
		{
			base.SetZ(newZ);
			m_label.SetZ(newZ);
			if(m_fnt2 != null)
			{
				m_fnt2.m_fntZ = newZ;
			}
			if(m_spr2 != null)
			{
				m_spr2.m_sprZ = newZ + 1;
			}
		}

		public override void SetSelected(bool selected)
		{
			base.SetSelected(selected);
			m_label.SetSelected(selected);
		}

		public override void UpdateBoundingBox()
		{
			base.UpdateBoundingBox();
			m_label.UpdateBoundingBox();
			m_boundingBox = Rectangle.Union(m_boundingBox, m_label.m_boundingBox);
			if(m_fnt2 != null)
			{
				m_boundingBox = Rectangle.Union(m_boundingBox, m_fnt2.GetRectangle());
			}
			if(m_spr2 != null)
			{
				m_boundingBox = Rectangle.Union(m_boundingBox, SpriteRectangle(m_spr2));
			}
			if(m_isGauge)
			{
				m_boundingBox = Rectangle.Union(m_boundingBox, GetGaugeRectangle());
			}
		}

		private Rectangle GetGaugeRectangle()
		{
			return new Rectangle((int)m_fnt.m_fntX - m_width / 2, (int)m_fnt.m_fntY - m_height / 2, m_width, m_height);
		}

		public override void Draw()
		{
			base.Draw();
			m_label.Draw();
			if(m_fnt2 != null)
			{
				m_fnt2.Ark_FntDisplayToZSort();
			}
			if(m_spr2 != null)
			{
				m_spr2.Ark_SprDisplayToZSort();
			}
		}

		/// <summary>
		/// Sets the value text of an input row.
		/// </summary>
		public void UpdateValues(string text)
		{
			m_fnt.Ark_FntSetText(text);
			UpdateBoundingBox();
		}

		public override void SetMenuChoice(int choice)
		{
			if(m_choices != null)
			{
				m_menuChoice = (choice + m_choices.Length) % m_choices.Length;
				m_fnt.Ark_FntSetText(m_choices[m_menuChoice]);
			}
			else if(m_isGauge)
			{
				m_menuChoice = MathHelper.Clamp(choice, 0, m_maxChoice);
				m_fnt.Ark_FntSetText(m_menuChoice.ToString());
			}
			else
			{
				m_menuChoice = choice;
			}
			UpdateBoundingBox();
		}

		public override bool ChangeMenuChoice(int delta)
		{
			if(m_choices == null && !m_isGauge)
			{
				return false;
			}
			SetMenuChoice(m_menuChoice + delta);
			return true;
		}

		/// <summary>
		/// A carousel goes to its next choice, a gauge takes the value under the cursor, an input
		/// is chosen.
		/// </summary>
		public override bool Click()
		{
			if(m_choices != null)
			{
				ChangeMenuChoice(1);
				return false;
			}
			if(m_isGauge)
			{
				Rectangle gauge = GetGaugeRectangle();
				if(IsMouseOver(gauge))
				{
					SetMenuChoice((int)System.Math.Round((float)(CLASS_GAMEPAD.GetLogicalMouseX() - gauge.X) * m_maxChoice / gauge.Width));
				}
				return false;
			}
			return true;
		}
	}
}
