/*
 * Sets out one master loader that uses the IAsyncResult pattern: BeginLoad starts a load for a
 * caller and state, EndLoad takes the returned handle, and LoadedEntity exposes the object.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// マスタのロードを行うインターフェースです。
    /// </summary>
    public interface IMasterLoad
    {
        LoadMasterType LoadMasterType { get; }

        object LoadedEntity { get; }

		//絞り込みが今年度、繰越かどうかがわかるか
        bool IsZennen { get; }

        IAsyncResult BeginLoad(string callerId, LoadMasterState state);

        BusinessResult EndLoad(IAsyncResult asysncResult);

        object GetCondition(LoadMasterState state);
    }
}
