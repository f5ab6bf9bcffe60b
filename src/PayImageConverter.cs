/*
 * Checks, loads and shrinks image files so they can be stored as JPEG bytes. The file-based entry
 * points first test the leading bytes to pick a format. They load icons through Icon.ToBitmap and
 * other formats through Image.FromFile. ResizeImage(Image) then re-encodes the image as JPEG and,
 * above a limit that depends on isSaaS, rescales it repeatedly until the byte count falls into a
 * target band. CompressSize is a separate path: it scales an image to fit pixel bounds at JPEG
 * quality 95 and keeps whichever byte array is smaller. Results come back in holder classes whose
 * State starts as Failure.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mime;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Outcome of a resize: Target holds JPEG bytes only when State is NoChange or Success; the
    /// constructor's Failure with no bytes is what the early exits return.
    /// </summary>
    public class ResizeImageResult
    {
        public byte[] Target { get; set; }
        public ResizeImageState State { get; set; }

        public ResizeImageResult()
        {
            Target = null;
            State = ResizeImageState.Failure;
        }
    }
    /// <summary>
    /// Outcome of GetImage; it starts as Failure with no image, and only a Success result carries
    /// an Image, which the caller then owns.
    /// </summary>
    public class GetImageResult
    {
        public Image Target { get; set; }
        public GetImageState State { get; set; }

        public GetImageResult()
        {
            Target = null;
            State = GetImageState.Failure;
        }
    }

    public static class PayImageConverter
    {
        #region Public Constant Values

        /// <summary>
        /// 画像ファイルの制限容量 (Unit KB)
        /// </summary>
        public const int LimitFileSize = 1 * 1024;
        /// <summary>
        /// Limit in KB used when isSaaS is true; either limit is multiplied by LimitFileSize (1024)
        /// to get bytes, so 100 KB is 102,400 bytes and the default 1024 KB is 1,048,576 bytes.
        /// </summary>
        public const int LimitFileSizeSaaS = 100;

        /// <summary>
        /// 240dpiの容量保存最大値を推奨の最大値に設定
        /// </summary>
        private const int RecommendFileSize = 100;
        #endregion

        #region Private Class

        /// <summary>
        /// 対応しているファイル形式の管理クラス
        /// </summary>
        private static class ImageFileFormat
        {
            /// <summary>
            /// ファイルの種類 StringsからFilterを作れる形式で取得する
            /// ※Windows の OpenFileDialogで生成したFilter文字列をもとに使用
            /// </summary>
            /// <returns>ファイル種別名の文字列リサース</returns>
            public static string GetFileKindStringForOpenFileDialog()
            {
                var extensions = string.Empty;

                var extensionsList = new string[] {
                    Extensions.Bmp,
                    Extensions.Wmf,
                    Extensions.Emf,
                    Extensions.Icon,
                    Extensions.Jpg,
                    Extensions.Gif,
                    Extensions.Png,
                };

                (extensionsList).ToList().ForEach(item =>
                {
                    // Each extension is upper-cased and prefixed with *.; the separator is left
                    // out only after the item equal to the last array entry, giving
                    // *.BMP;*.WMF;*.EMF;*.ICO;*.JPG;*.GIF;*.PNG.
                    extensions += string.Format("*.{0}", item.ToUpper());
                    if (extensionsList[extensionsList.Length - 1] != item)
                    {
                        extensions += ";";
                    }
                });

                // The same pattern list serves as the text in parentheses and as the filter after
                // the bar, the description|pattern pair that OpenFileDialog.Filter takes.
                return string.Format("画像ﾌｧｲﾙ({0})|{0}", extensions);
            }

            /// <summary>
            /// ファイル拡張子のチェック値
            /// </summary>
            public static class Extensions
            {
                /// <summary>
                /// Lower-case extensions returned by IsImageFileCore; ResizeImage and GetImage
                /// compare the result against Icon to choose how to load the file.
                /// </summary>
                public const string Bmp = "bmp";
                public const string Jpg = "jpg";
                public const string Png = "png";
                public const string Gif = "gif";
                public const string Icon = "ico";
                public const string Wmf = "wmf";
                public const string Emf = "emf";
            }
            /// <summary>
            /// Lower-case hex strings compared with the hex text built from the file's leading
            /// bytes; MaxBytes sets how many bytes IsImageFileCore reads.
            /// </summary>
            public static class VanwardBytes
            {
                public const string Bmp = "424d";
                public const string Jpg = "ffd8ff";
                public const string Png = "89504e470d0a1a0a";
                public const string Gif_1 = "474946383961";
                public const string Gif_2 = "474946383761";
                public const string Icon = "000001";
                public const string Wmf = "d7cdc69a";
                public const string Emf = "20454d46";
                public const int MinBytes = 2;
                public const int MaxBytes = 44;
            }
        }

        /// <summary>
        /// 画像ファイルの取得形式ダイアログ ファイル名指定
        /// </summary>
        /// <returns>ファイル種別名の文字列リサース</returns>
        public static string GetFileKindStringForOpenFileDialog()
        {
            return ImageFileFormat.GetFileKindStringForOpenFileDialog();
        }
        #endregion

        /// <summary>
        /// byte型の配列をImage型に変換 
        /// </summary>
        /// <param name="binary">バイナリ値</param>
        /// <returns>Image型イメージ</returns>
        public static Image ConvertByteToImage(byte[] binary)
        {
            // ImageConverter builds the Image from the bytes; the caller owns the result, and the
            // overloads below dispose it through using.
            Image image = (Image)new ImageConverter().ConvertFrom(binary);
            return image;
        }

        /// <summary>
        /// Image型をByte型の配列に変更
        /// </summary>
        /// <param name="image">Image型イメージ</param>
        /// <returns>バイナリ値</returns>
        public static byte[] ConvertImageToByte(Image image)
        {
            // The bytes follow ImageConverter's own format, not the JPEG pipeline that ResizeImage
            // uses.
            byte[] binary = (byte[])new ImageConverter().ConvertTo(image, typeof(byte[]));
            return binary;
        }

        /// <summary>
        ///　ファイルパスから画像を取得しEMF化を調整して　バイナリにする
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>ResizeImageResult</returns>
        public static ResizeImageResult ResizeImage(string fileName, bool isSaaS)
        {
            // The content is tested first, so a file whose leading bytes match no known pattern
            // returns NoImage without being decoded; exceptions from opening the file in
            // IsImageFile are not caught here.
            var result = new ResizeImageResult();
            if (!IsImageFile(fileName, out string extension))
            {
                return new ResizeImageResult() { Target = null, State = ResizeImageState.NoImage };
            }

            Image image = null;
            // Icons are converted to a bitmap so the Icon can be disposed at once; a load failure
            // on either path returns Failure.
            if (extension == ImageFileFormat.Extensions.Icon)
            {
                try
                {
                    using (var icon = new Icon(fileName))
                    {
                        image = icon.ToBitmap();
                    }
                }
                catch
                {
                    return new ResizeImageResult() { Target = null, State = ResizeImageState.Failure };
                }
            }
            else
            {
                try
                {
                    image = Image.FromFile(fileName);
                }
                catch
                {
                    return new ResizeImageResult() { Target = null, State = ResizeImageState.Failure };
                }
            }

            // The loaded image is disposed in finally because ResizeImage(Image) does not dispose
            // its input.
            try
            {
                result = ResizeImage(image, isSaaS);
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// byte[]をImageに変換後EMF化を調整して　バイナリにする
        /// </summary>
        /// <param name="binary">バイナリ値</param>
        /// <returns>ResizeImageResult</returns>
        public static ResizeImageResult ResizeImage(byte[] binary, bool isSaaS)
        {
            // The decoded image is disposed by the using after resizing; decoding is not wrapped
            // in try, so decoding errors reach the caller.
            using (var image = ConvertByteToImage(binary))
            {
                var result = ResizeImage(image, isSaaS);

                return result;
            }
        }

        /// <summary>
        /// 画像のサイズ調整を行いEMF化を調整して　バイナリにする
        /// </summary>
        /// <param name="originalImage">Image型イメージ</param>
        /// <returns>ResizeImageResult</returns>
        public static ResizeImageResult ResizeImage(Image originalImage, bool isSaaS)
        {
            var result = new ResizeImageResult();

            // A null image returns the default result: State Failure and no bytes.
            if (originalImage == null)
            {
                return result;
            }
            // Holds the current JPEG encoding; it is disposed and replaced on each rescale, and
            // every later exit disposes the last one.
            var memory = new MemoryStream();

            //他のデータ形式をカスタマイズしていない jpeg形式だけカスタマイズして保存
            if (originalImage.RawFormat.Equals(ImageFormat.Jpeg))
            {
                // The output is always JPEG: JPEG input is saved again directly, and other formats
                // are drawn into a same-size Bitmap first, with Failure returned if that Bitmap
                // cannot be made.
                originalImage.Save(memory, ImageFormat.Jpeg);
            }
            else //それ以外はjpeg形式に変換して保存
            {
                Image img = null;
                try
                {
                    img = new Bitmap(originalImage, originalImage.Size.Width, originalImage.Size.Height);
                }
                catch
                {
                    memory.Dispose();
                    return result;
                }

                img.Save(memory, ImageFormat.Jpeg);
                img.Dispose();
            }

            //定数は PKB [SK][0016112] で決定
            if (memory.Length <= ((isSaaS) ? LimitFileSizeSaaS : LimitFileSize) * LimitFileSize)
            {
                // At or below the limit the first JPEG encoding is kept as NoChange; for example
                // with isSaaS true the limit is 100 × 1024 = 102,400 bytes, so a 90,000-byte
                // encoding is returned as it is.
                result.Target = memory.ToArray();
                result.State = ResizeImageState.NoChange;
                memory.Dispose();
                return result;
            }

            /////////////////////////////////////////////////////////////////////////////////
            ////縮小率は0.9～0.99で調整するため、処理を繰り返して容量目標値になるように補正する
            /////////////////////////////////////////////////////////////////////////////////

            var byteSpecifyCoef = (isSaaS) ? 1 : 10;                 //元データを基に何倍して計算するか

            // Target band for the loop: the coefficient is 1 with isSaaS, giving 81,920 to 100,352
            // bytes, and 10 otherwise, giving 819,200 to 1,003,520 bytes. Both limits exceed the
            // upper bound, so any input reaching here gets at least one pass.
            var byteMaxLimitCalc = 98 * 1024 * byteSpecifyCoef;                   //容量制限の 増減開始値
            var byteMinLimitCalc = 80 * 1024 * byteSpecifyCoef;                    //最低容量（80KB）
            // Byte count the rescale aims at, 92,160 bytes or 921,600 without isSaaS, which lies
            // inside the band.
            double dpi240ByteMaxLimitCalc = 90 * 1024 * byteSpecifyCoef;              //240dpiの最大ファイルサイズ(90Kb)

            // Pixel area of the original; byteBalanceCalc starts equal to it and then holds the
            // area of the last rescaled bitmap.
            double byteTargetCalc = originalImage.Width * originalImage.Height;              //縮小元画像のサイズ
            double byteBalanceCalc = originalImage.Width * originalImage.Height;             //縮小された画像サイズ（重み付け用）

            var countRepeat = 0;
            var width = 0;
            var height = 0;

            while (memory.Length < byteMinLimitCalc || memory.Length > byteMaxLimitCalc)
            {
                // Byte count is treated as proportional to pixel area, so the linear ratio is the
                // square root of the area correction. On the first pass balance equals target, so
                // a 2000×1000 image encoded at 368,640 bytes with isSaaS gives sqrt(92,160 /
                // 368,640) = 0.5, which is 1000×500.
                var dRatio = Math.Sqrt(byteBalanceCalc * dpi240ByteMaxLimitCalc / (double)memory.Length / byteTargetCalc);
                width = (int)(originalImage.Width * dRatio);
                height = (int)(originalImage.Height * dRatio);
                // Sizes are clamped to at least 1 so Bitmap always gets a positive size, even for
                // a very small ratio.
                if (width <= 0)
                {
                    width = 1;
                }
                if (height <= 0)
                {
                    height = 1;
                }

                Image img = null;
                try
                {
                    // Each pass rescales originalImage itself, not the previous bitmap; a failure
                    // to create it returns Failure.
                    img = new Bitmap(originalImage, width, height);
                }
                catch
                {
                    memory.Dispose();
                    return result;
                }

                memory.Dispose();                       //まだ未設定ならメモリーストリームの破棄 あったら削除
                memory = new MemoryStream();//メモリストリームの作りなおし
                img.Save(memory, ImageFormat.Jpeg); //入れなおしが必要（正確にはぶっちゃけ最初の1回はしなくてもよい）
                // Area of the encoding just measured, which feeds the next ratio so that the new
                // area becomes the last area × goal ÷ current bytes.
                byteBalanceCalc = img.Width * img.Height;//既に作成された画像サイズを保存しておく
                img.Dispose();

                countRepeat++;

                // After the eleventh pass the loop stops even when the size is still outside the
                // band; the loop below then shrinks an encoding that is too large, while one that
                // is too small is kept.
                if (countRepeat > 10)
                {   //エラーを避けるための最終手段 無限ループ対策
                    break;
                }
            }

            //ぎりぎりでも超えた場合は超えないようにさらに再調整する 調整時は上位の実装から外れるため 容量エラーにならないようにします
            while (memory.Length > byteMaxLimitCalc)
            {
                //1%ずつ減らす （左右合わせているので、途中で端数付け替わると幅などがズレるのでやらないように）
                var scaleRatio = ((double)width / originalImage.Width) - ((double)width / originalImage.Width / 100);

                // Each pass cuts the current scale by 1% of itself and applies the same ratio to
                // both sides; for example a width of 1000 out of 2000 gives 0.495, so 990×495.
                width = (int)(originalImage.Width * scaleRatio);
                height = (int)(originalImage.Height * scaleRatio);

                Image img = null;
                try
                {
                    img = new Bitmap(originalImage, width, height);
                }
                catch
                {
                    memory.Dispose();
                    return result;
                }

                memory.Dispose();                       //まだ未設定ならメモリーストリームの破棄 あったら削除
                memory = new MemoryStream();//メモリストリームの作りなおし
                img.Save(memory, ImageFormat.Jpeg);
                img.Dispose();
            }

            //容量調整（メモリ量）
            result.Target = memory.ToArray();
            // Success means at least one rescale happened; the bytes fit under the band's upper
            // bound but may fall below its lower bound when the first loop stopped at its pass
            // limit.
            result.State = ResizeImageState.Success;
            memory.Dispose();
            return result;
        }

        /// <summary>
        /// Shrinks only when the data is over 102,400 bytes and the image is larger than imageSize
        /// in at least one dimension; otherwise the input array itself is returned.
        /// </summary>
        public static byte[] CompressSize(byte[] binary, Size imageSize)
        {
            // 100KB 以下の場合は終了
            if (binary.Length <= 102400)
            {
                return binary;
            }

            using (var image = ConvertByteToImage(binary))
            {
                // 指定それ以下場合は終了
                if (image.Width <= imageSize.Width && image.Height <= imageSize.Height)
                {
                    return binary;
                }
                // Numerators and denominators are held to at least 1 so neither division is by
                // zero, and the smaller factor keeps the aspect ratio inside the box; 2000×1500
                // into 500×500 gives 0.25 and 0.333, so 25% and 500×375.
                var maxWidthFactor = (float)Math.Max(imageSize.Width, 1) / (float)Math.Max(image.Width, 1);     // 0.0 ~ 1.0
                var maxHeightFactor = (float)Math.Max(imageSize.Height, 1) / (float)Math.Max(image.Height, 1); // 0.0 ~ 1.0
                var factor = Math.Min(maxWidthFactor, maxHeightFactor);
                // The factor is truncated to a whole percent, so a factor below 0.01 becomes 0 and
                // ReduceCompress clamps the size to 1 pixel.
                var reducedValue = ReduceCompress(image, (int)(factor * 100), (int)(factor * 100), 95);

                // The reduced bytes are kept only when strictly smaller; a null from
                // ReduceCompress also falls back to the original array.
                if (reducedValue != null && binary.Length <= reducedValue.Length)
                {
                    // 削減後のほうが大きいかったら小さいほうを返す
                    reducedValue = null;

                    return binary;
                }

                return reducedValue ?? binary;
            }
        }

        /// <summary>
        /// 画像をjpeg形式で保存したときのサイズを取得します
        /// </summary>
        /// <param name="originalImage">Image型イメージ</param>
        /// <returns>サイズ（取得できない場合は1）</returns>
        public static long GetFileSize(Image originalImage)
        {
            // The image is encoded as JPEG into memory only to measure its byte count; null input
            // or an empty stream gives 1, never 0.
            if (originalImage != null)
            {
                using (var memory = new MemoryStream())
                {
                    originalImage.Save(memory, ImageFormat.Jpeg);
                    if (0 < memory.Length)
                    {
                        return memory.Length;
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// 画像ファイルなのか判断 ※PNG/ICOYコンを判定できず、縮小操作は許可されるが、コンバートで許可されないのは仕様 
        /// 　ただし、 ResizeImageは色ビット数が8以下ならpng/ico/bmpも行えちゃう　
        /// </summary>
        /// <returns>画像なら拡張子を持つ</returns>
        private static bool IsImageFile(string fileName, out string extension)
        {
            // The file is opened read-only and closed by the using before any decoding, so the
            // later load opens it again.
            extension = String.Empty;
            using (var checkFileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                if (checkFileStream == null)
                {
                    return false;
                }

                if (!IsImageFileCore(checkFileStream, out extension))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 縮小画像イメージを作成
        /// </summary>
        /// <param name="originalImage">縮小元となる画像イメージ</param>
        /// <param name="percentWidth">縮小率（幅）</param>
        /// <param name="percentHeight">縮小率（高から）</param>
        /// <param name="qualityLevel">圧縮率 1-99</param>
        /// <returns>作成した縮小画像イメージBYTE配列</returns>
        private static byte[] ReduceCompress(Image originalImage, int percentWidth, int percentHeight, long qualityLevel)
        {
            // Returns null when the bitmap cannot be created or no JPEG encoder is found;
            // CompressSize then keeps the original bytes.
            byte[] returnValue = null;

            // 新たに生成するイメージの幅、高さを計算
            int width = (originalImage.Size.Width * percentWidth) / 100;
            // The percentages are applied with integer division, for example 1500 × 25 / 100 =
            // 375; results below 1 are clamped to 1.
            int height = (originalImage.Size.Height * percentHeight) / 100;
            if (width <= 0)
            {
                width = 1;
            }
            if (height <= 0)
            {
                height = 1;
            }

            // 今回生成するイメージを格納する領域を確保
            using (var memory = new MemoryStream())
            {
                Image reducedImage = null;

                try
                {
                    // 縮小イメージの作成
                    reducedImage = new Bitmap(originalImage, width, height);
                }
                catch
                {
                    return null;
                }

                // jpeg形式の変換情報
                var jpegEncorder = ImageCodecInfo.GetImageEncoders();
                if (jpegEncorder == null)
                {
                    reducedImage.Dispose();
                    return null;
                }

                // The installed encoder whose FormatID matches the JPEG Guid is looked up because
                // a quality parameter can only be passed with an ImageCodecInfo.
                var jpegCodecInfo = jpegEncorder.ToList().Find(item => item.FormatID == ImageFormat.Jpeg.Guid);
                if (jpegCodecInfo == null)
                {
                    reducedImage.Dispose();
                    return null;
                }

                // jpeg品質調整パラメータ
                var encorderParameters = new EncoderParameters(1);
                // Quality is the only encoder parameter; CompressSize passes 95.
                encorderParameters.Param[0] = new EncoderParameter(Encoder.Quality, qualityLevel);

                // jpegで、かつ、指定の圧縮率で保存
                reducedImage.Save(memory, jpegCodecInfo, encorderParameters);
                reducedImage.Dispose();

                // ToArray copies the bytes out before the using disposes the stream.
                returnValue = memory.ToArray();
            }

            return returnValue;
        }

        /// <summary>
        /// 画像を取得します
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>GetImageResult</returns>
        public static GetImageResult GetImage(string fileName)
        {
            // Follows the same steps as ResizeImage(string): unrecognised content returns NoImage,
            // and a load failure returns the default Failure result.
            var result = new GetImageResult();

            // 画像ファイルかどうか判定
            if (!IsImageFile(fileName, out string extension))
            {
                result.State = GetImageState.NoImage;
                return result;
            }

            System.Drawing.Image image = null;

            // アイコン画像は、Imageのまま返すと、利用側で削除できないのでビットマップに変換して返す
            if (extension == ImageFileFormat.Extensions.Icon)
            {
                using (var icon = new Icon(fileName))
                {
                    try
                    {
                        image = icon.ToBitmap();
                    }
                    catch
                    {
                        return result;
                    }
                }
            }
            else
            {
                try
                {
                    image = System.Drawing.Image.FromFile(fileName);
                }
                catch
                {
                    return result;
                }
            }

            result.State = GetImageState.Success;
            // The caller receives a clone that it owns, and the loaded image is disposed here at
            // once.
            result.Target = (Image)image.Clone();
            image.Dispose();

            return result;
        }

        /// <summary>
        /// 画像ファイルをチェック、拡張子を返す
        /// </summary>
        /// <param name="fileStream">ファイルイメージ</param>
        /// <param name="extension">拡張子</param>
        /// <returns></returns>
        private static bool IsImageFileCore(FileStream fileStream, out string extension)
        {
            // The extension stays empty until a pattern matches; false means nothing matched
            // within the bytes examined.
            extension = string.Empty;

            // ファイル先頭のデータ44BYTE取得
            Byte[] rawType = new Byte[ImageFileFormat.VanwardBytes.MaxBytes];
            // Reads up to 44 bytes; positions that are not filled stay zero and are still turned
            // into hex.
            fileStream.Read(rawType, 0, rawType.Length);

            // 拡張子チェック用の文字列作成
            string rawString = string.Empty;

            // The hex text grows by two characters per byte, and at fixed indexes the text built
            // so far is compared with a pattern of that length, so shorter patterns are tested
            // first.
            for (var i = 0; i < rawType.Length; i++)
            {
                //チェックビット数の高いファイル形式を判別できない場合がある
                if (i == 40)
                {
                    // At index 40 the text starts over, so the check at index 43 compares only
                    // bytes 40 to 43 with the Emf pattern rather than the whole 44-byte prefix.
                    rawString = string.Empty;
                }

                // x2 gives two lower-case hex digits per byte, the same form as the VanwardBytes
                // strings.
                rawString += rawType[i].ToString("x2");

                /////////////////////////////////////////////////////
                /// バイト長が 2 バイトから 4 バイトのパターンもチェック
                /////////////////////////////////////////////////////

                ///2byte
                if (i == 1)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Bmp)
                    {
                        extension = ImageFileFormat.Extensions.Bmp;
                    }
                }
                else
                ///3byte
                if (i == 2)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Jpg)
                    {
                        extension = ImageFileFormat.Extensions.Jpg;
                    }
                    else if (rawString == ImageFileFormat.VanwardBytes.Icon)
                    {
                        extension = ImageFileFormat.Extensions.Icon;
                    }
                }
                else
                ///4byte
                if (i == 3)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Wmf)
                    {
                        extension = ImageFileFormat.Extensions.Wmf;
                    }
                }
                else
                ///6byte
                if (i == 5)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Gif_1 || rawString == ImageFileFormat.VanwardBytes.Gif_2)
                    {
                        extension = ImageFileFormat.Extensions.Gif;
                    }
                }
                else
                ///8byte
                if (i == 7)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Png)
                    {
                        extension = ImageFileFormat.Extensions.Png;
                    }
                }
                else
                ///44byte
                if (i == 43)
                {
                    if (rawString == ImageFileFormat.VanwardBytes.Emf)
                    {
                        extension = ImageFileFormat.Extensions.Emf;
                    }
                }

                // The first match returns at once, so a file that matches an earlier, shorter
                // pattern is never tested against the later ones.
                if (!string.IsNullOrEmpty(extension))
                {
                    return true;
                }
            }

            // Nothing matched within the 44 bytes, so the file is rejected without being decoded.
            return false;
        }
    }
}
