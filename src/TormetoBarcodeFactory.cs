using System;
using System.Drawing;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Code39コード印刷例外。
    /// 使用を許可されていない文字が指定された場合発生する。
    /// </summary>
    public class errCode39BadChar : ApplicationException
    {
        /// <summary>
        /// errCode39BadChar を初期化します
        /// </summary>
        /// <param name="c">文字</param>
        public errCode39BadChar(char c) : base("Barcode.Code39 : 利用できない文字 = '" + c + "' が使用されました。\n使用できる文字は\"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%\"です。")
        { }

        /// <summary>
        /// errCode39BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        /// <param name="s">文字列</param>
        public errCode39BadChar(Exception innerException, string s) : base("Barcode.Code39 : 利用できない文字 = '" + s + "' が使用されました。\n使用できる文字は\"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%\"です。", innerException)
        { }
    }

    /// <summary>
    /// NW7コード印刷例外。
    /// 使用を許可されていない文字が指定された場合発生する。
    /// </summary>
    public class errNW7BadChar : ApplicationException
    {
        /// <summary>
        /// errNW7BadChar を初期化します
        /// </summary>
        /// <param name="c">文字</param>
        public errNW7BadChar(char c) : base("Barcode.NW7 : 利用できない文字 = '" + c + "' が使用されました。\n使用できる文字は\"ABCD.+:/$-0123456789\"です。")
        { }

        /// <summary>
        /// errNW7BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        /// <param name="c">文字</param>
        public errNW7BadChar(Exception innerException, char c) : base("Barcode.NW7 : 利用できない文字 = '" + c + "' が使用されました。\n使用できる文字は\"ABCD.+:/$-0123456789\"です。", innerException)
        { }
    }

    /// <summary>
    /// ITFコード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errITFBadChar : ApplicationException
    {
        /// <summary>
        /// errITFBadChar を初期化します
        /// </summary>
        public errITFBadChar() : base("Barcode.ITF : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errITFBadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errITFBadChar(Exception innerException) : base("Barcode.ITF : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// Matrix2of5コード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errMatrix2of5BadChar : ApplicationException
    {
        /// <summary>
        /// errMatrix2of5BadChar を初期化します
        /// </summary>
        public errMatrix2of5BadChar() : base("Barcode.Matrix2of5 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errMatrix2of5BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errMatrix2of5BadChar(Exception innerException) : base("Barcode.Matrix2of5 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// NEC2of5コード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errNEC2of5BadChar : ApplicationException
    {
        /// <summary>
        /// errNEC2of5BadChar を初期化します
        /// </summary>
        public errNEC2of5BadChar() : base("Barcode.NEC2of5 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errNEC2of5BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errNEC2of5BadChar(Exception innerException) : base("Barcode.NEC2of5 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// ITFコード印刷例外。
    /// このフォントでは使用不可能な桁数が指定された場合発生する。
    /// </summary>
    public class errITFOddLen : ApplicationException
    {
        /// <summary>
        /// errITFOddLen を初期化します
        /// </summary>
        public errITFOddLen() : base("Barcode.ITF : コードの桁数が奇数です。\nITFでは偶数の桁数しか表現できません。")
        { }

        /// <summary>
        /// errITFOddLen のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errITFOddLen(Exception innerException) : base("Barcode.ITF : コードの桁数が奇数です。\nITFでは偶数の桁数しか表現できません。", innerException)
        { }
    }

    /// <summary>
    /// JAN13コード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errJAN13BadChar : ApplicationException
    {
        /// <summary>
        /// errJAN13BadChar を初期化します
        /// </summary>
        public errJAN13BadChar() : base("Barcode.JAN13 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errJAN13BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN13BadChar(Exception innerException) : base("Barcode.JAN13 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// JAN13コード印刷例外。
    /// このフォントでは使用不可能な桁数が指定された場合発生する。
    /// </summary>
    public class errJAN13BadLen : ApplicationException
    {
        /// <summary>
        /// errJAN13BadLen を初期化します
        /// </summary>
        public errJAN13BadLen() : base("Barcode.JAN13 : コードの桁数は、13桁か、12桁を指定してください。\n12桁の場合チェックキャラクタを自動付与します。")
        { }

        /// <summary>
        /// errJAN13BadLen のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN13BadLen(Exception innerException) : base("Barcode.JAN13 : コードの桁数は、13桁か、12桁を指定してください。\n12桁の場合チェックキャラクタを自動付与します。", innerException)
        { }
    }

    /// <summary>
    /// JAN13コード印刷例外。
    /// 末尾のチェックデジットが誤った場合に発生する。
    /// </summary>
    public class errJAN13CheckDigit : ApplicationException
    {
        /// <summary>
        /// errJAN13CheckDigit を初期化します
        /// </summary>
        public errJAN13CheckDigit() : base("Barcode.JAN13 : コード末尾のチェックデジットが誤っています。")
        { }

        /// <summary>
        /// errJAN13CheckDigit のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN13CheckDigit(Exception innerException) : base("Barcode.JAN13 : コード末尾のチェックデジットが誤っています。", innerException)
        { }
    }

    /// <summary>
    /// JAN8コード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errJAN8BadChar : ApplicationException
    {
        /// <summary>
        /// errJAN8BadChar を初期化します
        /// </summary>
        public errJAN8BadChar() : base("Barcode.JAN8 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errJAN8BadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN8BadChar(Exception innerException) : base("Barcode.JAN8 : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// JAN8コード印刷例外。
    /// このフォントでは使用不可能な桁数が指定された場合発生する。
    /// </summary>
    public class errJAN8BadLen : ApplicationException
    {
        /// <summary>
        /// errJAN8BadLen を初期化します
        /// </summary>
        public errJAN8BadLen() : base("Barcode.JAN8 : コードの桁数は、8桁か、7桁を指定してください。\n7桁の場合チェックキャラクタを自動付与します。")
        { }

        /// <summary>
        /// errJAN8BadLen のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN8BadLen(Exception innerException) : base("Barcode.JAN8 : コードの桁数は、8桁か、7桁を指定してください。\n7桁の場合チェックキャラクタを自動付与します。", innerException)
        { }
    }

    /// <summary>
    /// JAN8コード印刷例外。
    /// 末尾のチェックデジットが誤った場合に発生する。
    /// </summary>
    public class errJAN8CheckDigit : ApplicationException
    {
        /// <summary>
        /// errJAN8CheckDigit を初期化します
        /// </summary>
        public errJAN8CheckDigit() : base("Barcode.JAN8 : コード末尾のチェックデジットが誤っています。")
        { }

        /// <summary>
        /// errJAN8CheckDigit のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errJAN8CheckDigit(Exception innerException) : base("Barcode.JAN8 : コード末尾のチェックデジットが誤っています。", innerException)
        { }
    }

    /// <summary>
    /// 郵便バーコードコード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errYubinBadChar : ApplicationException
    {
        /// <summary>
        /// errYubinBadChar を初期化します
        /// </summary>
        /// <param name="c">文字</param>
        public errYubinBadChar(char c) : base("Barcode.YubinCustomer : 利用できない文字 = '" + c + "' が使用されました。\n使用できる文字は\"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ\"です。")
        { }

        /// <summary>
        /// errYubinBadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        /// <param name="c">文字</param>
        public errYubinBadChar(Exception innerException, char c) : base("Barcode.YubinCustomer : 利用できない文字 = '" + c + "' が使用されました。\n使用できる文字は\"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ\"です。", innerException)
        { }
    }

    /// <summary>
    /// CheckDigitコード印刷例外。
    /// このフォントでは使用不可能な文字が指定された場合発生する。
    /// </summary>
    public class errCheckDigitBadChar : ApplicationException
    {
        /// <summary>
        /// errCheckDigitBadChar を初期化します
        /// </summary>
        public errCheckDigitBadChar() : base("Barcode.CheckDigit : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。")
        { }

        /// <summary>
        /// errCheckDigitBadChar のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errCheckDigitBadChar(Exception innerException) : base("Barcode.CheckDigit : 数字以外の文字が使用されました。\n使用できる文字は数字のみです。", innerException)
        { }
    }

    /// <summary>
    /// QRCodeコード印刷例外。
    /// 使用文字数が容量を超えた場合発生する。
    /// </summary>
    public class errQRCodeOverLength : ApplicationException
    {
        /// <summary>
        /// errQRCodeOverLength を初期化します
        /// </summary>
        public errQRCodeOverLength() : base("このバージョンのQRコードに格納できる文字数をオーバーしました。")
        { }

        /// <summary>
        /// errQRCodeOverLength のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errQRCodeOverLength(Exception innerException) : base("このバージョンのQRコードに格納できる文字数をオーバーしました。", innerException)
        { }
    }

    /// <summary>
    /// GS1128コード印刷例外。
    /// バーコードの高さが10mm以下の場合発生する。
    /// </summary>
    public class errGS1128HeightShort : ApplicationException
    {
        /// <summary>
        /// errGS1128HeightShort を初期化します
        /// </summary>
        public errGS1128HeightShort() : base("Barcode.GS1128 : バーコードの高さは10mm以上必要です。")
        { }

        /// <summary>
        /// errGS1128HeightShort のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errGS1128HeightShort(Exception innerException) : base("Barcode.GS1128 : バーコードの高さは10mm以上必要です。", innerException)
        { }
    }

    /// <summary>
    /// GS1128コード印刷例外。
    /// チェックデジットに誤りがある場合発生する。
    /// </summary>
    public class errGS1128CheckDigit : ApplicationException
    {
        /// <summary>
        /// errGS1128CheckDigit を初期化します
        /// </summary>
        public errGS1128CheckDigit() : base("Barcode.GS1128 : コード末尾のチェックデジットが誤っています。")
        { }

        /// <summary>
        /// errGS1128CheckDigit のメッセージに他のアプリケーション例外を渡して初期化します
        /// </summary>
        /// <param name="innerException">例外</param>
        public errGS1128CheckDigit(Exception innerException) : base("Barcode.GS1128 : コード末尾のチェックデジットが誤っています。", innerException)
        { }
    }

    #region Class Code39Ex

    /// <summary>
    /// Code39コードの印刷を行います。チェックデジットをチェックしません。
    /// </summary>
    public class Code39Ex : Code39, IBarcode
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="g">バーコード描画先の Graphics</param>
        public Code39Ex(Graphics g) : base(g) { }

        /// <summary>
        /// チェックデジットを無視する場合は真
        /// </summary>
        public bool IgnoreCheckDigit
        {
            // Always reports false whatever was assigned.
            get { return false; }
            // Assignments are discarded, so callers cannot switch this property on.
            set { /*何もしない*/ }
        }
    }

    #endregion

    #region Class TormetoBarcodeFactory

    /// <summary>
    /// TORMETO.Barcodeのファクトリクラス。
    /// </summary>
    public class TormetoBarcodeFactory
    {
        /// <summary>
        /// TORMETO.Barcodeのインスタンスを生成します。
        /// </summary>
        /// <param name="barCodeType">インスタンスを生成するバーコードのタイプ。</param>
        /// <param name="g">バーコード描画先のGraphics。</param>
        /// <returns>バーコードのインスタンス。</returns>
        public static IBarcode Create(BarcodeType barCodeType, Graphics g)
        {
            IBarcode ret = null;
            // Only Code39 is supported; it returns Code39Ex drawing on the given Graphics.
            switch (barCodeType) {
                case BarcodeType.Code39:
                    ret = new Code39Ex(g);
                    break;
                default:
                    // Any other type, including ones defined in BarcodeType, fails here with the
                    // type named in the message.
                    throw new ArgumentException(string.Format("このバーコードタイプは定義されていません。 {0}", barCodeType));
            }
            return ret;
        }
    }

    #endregion
}
