// Stand-in for TORMETO.BaseFramework.BusinessEntityBase: the base of the maker's entity classes.
using System;

namespace TORMETO.BaseFramework
{
    [Serializable]
    public abstract partial class BusinessEntityBase
    {
    }
}
