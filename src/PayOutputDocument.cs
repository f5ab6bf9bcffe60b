/*
 * Pay output document that forwards print requests from the preview to a subscribed handler, and
 * supplies date values as formatted text for CSV output or as raw dates for other output types.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.OutputTools;

namespace TORMETO.Pay.ClTools
{
    public class PayOutputDocument : OutputDocument
    {
        public PayOutputDocument()
            : base()
        { }

        /// <summary>
        /// 印刷プレビューから呼び出される印刷動作。
        /// </summary>
        public event Action PrintFromPreview;

        protected override void OnPrintFromPreview(object sender)
        {
            // With no subscriber, printing from the preview does nothing.
            if (PrintFromPreview != null)
            {
                PrintFromPreview();
            }
        }

        protected object GetOutputDateValue(OutputType outputType, IntDate date, KoyomiMode koyomiMode, DateFormatType dateFormatType)
        {
            // CSV gets formatted text, or an empty string for an empty date; every other output
            // type gets the IntDate itself.
            if (outputType == OutputType.Csv)
            {
                if (date.IsEmpty())
                {
                    return string.Empty;
                }

                string format = PayDateFormat.GetFull(dateFormatType, koyomiMode);

                // Seireki uses ToSeirekiString; every other mode uses ToWarekiString with the same
                // format.
                if (koyomiMode == KoyomiMode.Seireki)
                {
                    return date.ToSeirekiString(format);
                }
                else
                {
                    return date.ToWarekiString(format);
                }
            }
            else
            {
                return date;
            }
        }
    }
}
