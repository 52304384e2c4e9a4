using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Internet_Update
{
    /// <summary>
    /// سلولی که مقدار آن درصد پیشرفت (۰ تا ۱۰۰) است و به شکل نوار پیشرفت نمایش داده می شود
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewImageCell
    {
        public DataGridViewProgressCell()
        {
            ValueType = typeof(int);
        }

        /// <summary>
        /// The value is painted as a bar, so it is not formatted as an image.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return null;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            int percent = Math.Max(0, Math.Min(100, value is int ? (int)value : 0));
            Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, cellBounds.Width - 5, cellBounds.Height - 5);
            graphics.FillRectangle(Brushes.LimeGreen, bar.X, bar.Y, bar.Width * percent / 100, bar.Height);
            graphics.DrawRectangle(Pens.Gray, bar);
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.DrawString(percent + "%", cellStyle.Font, Brushes.Black, bar, format);
            }
        }
    }
}
