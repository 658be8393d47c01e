/*
 * Produces a random code of letters and digits and draws it as a noisy GIF written directly to the
 * current HTTP response. The two methods share no state: the caller passes the string from
 * CreateRandomCode to CreateImage. CreateImage writes through HttpContext.Current, so it has to
 * run during a request.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Web;
using System.Drawing.Imaging;

namespace Common
{
    public class RandPic : System.Web.UI.Page
    {
        public RandPic()
        {
        }

        //随机产生指定位数的字符串
        public string CreateRandomCode(int codeCount)
        {
            //产生字符串
            string allChar = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,W,X,Y,Z";
            // The split gives 35 entries, so rand.Next(35), which returns 0 to 34, can reach every
            // one.
            string[] allCharArray = allChar.Split(',');
            string randomCode = "";
            int temp = -1;
            System.Random rand = new Random();
            for (int i = 0; i < codeCount; i++)
            {
                if (temp != -1)
                {
                    // From the second character on, the generator is re-created with a seed built
                    // from the position, the previous index and the truncated tick count. With
                    // default unchecked arithmetic, an overflowing product wraps.
                    rand = new Random(i * temp * ((int)DateTime.Now.Ticks));
                }
                int t = rand.Next(35);
                // Two equal indexes in a row throw away the partial code and start again, so draws
                // of 3, 7, 7 restart from an empty string. A codeCount of 0 returns an empty
                // string.
                if (temp == t)
                {
                    return CreateRandomCode(codeCount);
                }
                temp = t;
                randomCode += allCharArray[t];
            }
            return randomCode;
        }
        //创建图片验证码，传入参数为产生的字符串
        public void CreateImage(string checkCode)
        {
            //设置背景图的大小
            Bitmap image = new Bitmap((int)Math.Ceiling((checkCode.Length * 32.5)), 60);
            Graphics g = Graphics.FromImage(image);
            try
            {
                //生成随机数 
                Random random = new Random();
                //清空图片背景色 
                g.Clear(Color.White);
                //画图片的背景噪音线 
                for (int i = 0; i < 20; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    using (Pen pen = new Pen(Color.Silver)) g.DrawLine(pen, x1, y1, x2, y2);
                }
                //字符颜色和字体
                Color[] colors = { Color.Black, Color.Red, Color.DarkBlue, Color.Green, Color.Orange, Color.Brown, Color.DarkCyan, Color.Purple };
                string[] fonts = { "Verdana", "Microsoft Sans Serif", "Comic Sans MS", "Arial", "宋体" };
                //将随机数逐个写入图片中 
                for (int i = 0; i < checkCode.ToCharArray().Length; i++)
                {
                    int colorIndex = random.Next(7);
                    int fontIndex = random.Next(5);
                    Font font = new System.Drawing.Font(fonts[fontIndex], 16, (System.Drawing.FontStyle.Bold));
                    SolidBrush brush = new SolidBrush(colors[colorIndex]);
                    float left = 5, top = 0, width = 20, height = 25;
                    int offsetX = random.Next(10);
                    int offsetY = random.Next(image.Height - (int)height);
                    // Each character gets a 20 by 25 box at x = 5 + (0..9) + 25·i and y = 0..34.
                    // For a 4-character code the bitmap is ceil(4 × 32.5) = 130 pixels wide, and
                    // the last box ends at most at 109.
                    RectangleF rect = new RectangleF(left + offsetX + i * 25, top + offsetY, width, height);
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    g.DrawString(checkCode.ToCharArray()[i].ToString(), font, brush, rect, format);
                    font.Dispose();
                    brush.Dispose();
                    format.Dispose();
                }
                //画图片的前景噪音点 
                for (int i = 0; i < 100; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);
                    // Next() is never negative, so the alpha byte of each noise pixel stays within
                    // 0–127.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                using (Pen pen = new Pen(Color.Silver)) g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);

                // Clearing first keeps earlier buffered output out of the image response. The
                // finally block releases the graphics and bitmap even if drawing or saving throws.
                System.Web.HttpContext.Current.Response.ClearContent();
                System.Web.HttpContext.Current.Response.ContentType = "image/Gif";
                System.Web.HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            }
            finally
            {
                g.Dispose();
                image.Dispose();
            }
        }
    }
}
