/*
 * An owner-drawn Windows Forms tooltip that can show an image, scaled by DrawScale, behind its
 * text. PopupImage takes the Popup event's arguments and sizes the tip to the scaled image plus
 * margins. DrawImage takes the Draw event's arguments and paints the background, image, border and
 * text. Both methods use a 5-pixel left and 20-pixel top offset, matching ToolTipMargin.
 */
using System.Drawing;
using System.Windows.Forms;
using RvGeom;

namespace RvCommon
{
    public class RvToolTip : ToolTip
    {
        public enum ToolTipMargin
        {
            ToolTip_MarginU = 20,
            ToolTip_MarginD = 5,
            ToolTip_MarginL = 5,
            ToolTip_MarginR = 5,
            ToolTip_MarginUD = 25,
            ToolTip_MarginLR = 10
        }

        public double DrawScale { get; set; }

        public RvToolTip(double dScale = 1.0, int nAutoPopDelay = 30000, int nInitialDelay = 500, int nReshowDelay = 500)
        {
            DrawScale = dScale;
            if (RvGeomFuncs.IsZero(dScale))
            {
                DrawScale = 1.0;
            }
            else if (RvGeomFuncs.CompareDouble(System.Math.Abs(dScale), 2.0) > 0)
            {
                DrawScale = 2.0;
                if (RvGeomFuncs.CompareDouble(dScale, 0.0) < 0)
                {
                    DrawScale = -2.0;
                }
            }

            base.AutoPopDelay = nAutoPopDelay;
            base.InitialDelay = nInitialDelay;
            base.ReshowDelay = nReshowDelay;
            base.ShowAlways = true;
            // With OwnerDraw set, the tip is painted only by a Draw handler, such as one that
            // calls DrawImage.
            base.OwnerDraw = true;
        }

        public void SetInputToolTip(Control ctrl, string text1, string text2)
        {
            string text3 = text1;
            // text2 is appended with no separator, so "Width" and ":100" give "Width:100".
            if (text2.Length > 0)
            {
                text3 += text2;
            }

            SetToolTip(ctrl, text3);
        }

        public void DrawImage(DrawToolTipEventArgs e, Image image)
        {
            e.Graphics.FillRectangle(SystemBrushes.Menu, e.Bounds);
            if (image != null)
            {
                PointF location = new PointF(5f, 20f);
                int height = (int)(image.Height * DrawScale);
                int width = (int)(image.Width * DrawScale);
                e.Graphics.DrawImage(image, location.X, location.Y, width, height);
            }

            // The border and text are drawn after the image, so the text lies over it.
            e.DrawBorder();
            TextFormatFlags flags = TextFormatFlags.LeftAndRightPadding;
            e.DrawText(flags);
        }

        public void PopupImage(PopupEventArgs e, Image image)
        {
            if (image == null)
            {
                return;
            }

            // Example: a 100x40 image at scale 1.5 gives a width of 150+10=160 and a height of
            // 60+25=85. A null image keeps the default size.
            int height = (int)(image.Size.Height * DrawScale) + 5 + 20;
            int width = (int)(image.Width * DrawScale) + 5 + 5;
            e.ToolTipSize = new Size(width, height);
        }
    }
}
