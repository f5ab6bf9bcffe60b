// Stand-in for the members of TORMETO.ApplicationIntegration that the My Number link uses beside those of the Jk link:
// the edition and product name of a registered application (IntegrationFactory.RegApp, IIntegratedApplication),
// and the requests an application answers before a data area is selected (the product-service licence status).
namespace TORMETO.ApplicationIntegration
{
    public partial interface IIntegratedApplication
    {
        /// <summary>連携先のエディション。</summary>
        string Edition { get; }
    }

    public partial class IntegratedApplication
    {
        public string Edition => m_Application.Edition;
    }

    public partial class IntegrationFactory
    {
        public partial class RegApp
        {
            /// <summary>製品名。</summary>
            public string AppName { get; set; }
            public string Edition { get; set; }
        }
    }

    public abstract partial class RegisteredApplication
    {
        /// <summary>製品名。</summary>
        public string AppName { get; set; }
        public string Edition { get; set; }

        /// <summary>要求（URI）にデータ領域の選択が要るか。</summary>
        public virtual bool NeedsDataArea(string uri)
        {
            return true;
        }
    }
}
