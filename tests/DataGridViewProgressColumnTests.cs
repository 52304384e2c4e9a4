using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Internet_Update.Tests
{
    public class DataGridViewProgressColumnTests
    {
        [Fact]
        public void DataGridViewProgressColumn_FillsTheBarToTheValuesShare()
        {
            using (var form = new Form { ClientSize = new Size(300, 100) })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false, AllowUserToAddRows = false };
                grid.Columns.Add(new DataGridViewProgressColumn { Width = 200 });
                form.Controls.Add(grid);
                grid.Rows.Add(new object[] { 50 });
                form.Show();
                var cell = grid.GetCellDisplayRectangle(0, 0, false);
                using (var bitmap = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    int y = cell.Top + 4;

                    Assert.Equal(Color.LimeGreen.ToArgb(), bitmap.GetPixel(cell.Left + cell.Width / 4, y).ToArgb());
                    Assert.NotEqual(Color.LimeGreen.ToArgb(), bitmap.GetPixel(cell.Left + cell.Width * 3 / 4, y).ToArgb());
                }
            }
        }
    }
}
