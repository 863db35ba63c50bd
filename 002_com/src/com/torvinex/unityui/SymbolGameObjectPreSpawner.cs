using System;
using UnityEngine;

namespace com.torvinex.unityui
{
    //////////////////////////////////////////////////////////////////////////////////////////////
    /// @enum SymbolModType
    /// @brief the type of symbol modification (lock or unlock)
    //////////////////////////////////////////////////////////////////////////////////////////////
    public enum SymbolModType
    {
        NA,
        Lock,
        Unlock
    }

    //////////////////////////////////////////////////////////////////////////////////////////////
    /// @interface SymbolPrePostSpawnable
    /// @brief A bindable GameObject that the SGOSpawnerProcessor will look to expand to.
    //////////////////////////////////////////////////////////////////////////////////////////////
    public interface SymbolPrePostSpawnable
    {
        /// <summary>
        /// The object returned here is passed back unchanged as preData to PostSpawnSymbol.
        /// </summary>
        object PreSpawnSymbol();
        /// <summary>
        /// Runs after the temporary object is spawned, using the data captured before the spawn.
        /// </summary>
        void PostSpawnSymbol(object preData, GameObject tempSpawnedObject);
        void OnSymbolSpawned();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////
    /// @interface UISymbolLiveUpdatable
    ///
    /// @brief a handle to observe symbol changes for a given object, that wants to update it's UI on
    /// the fly.
    ///
    /// @deprecated Use SymbolPrePostSpawnable instead.
    //////////////////////////////////////////////////////////////////////////////////////////////
    [Obsolete]
    public interface UISymbolLiveUpdatable
    {
        /// <summary>
        /// Kept only so older implementers still compile. Nothing calls it in place of
        /// SymbolPrePostSpawnable.
        /// </summary>
        [Obsolete("NO LONGER SUPPORTED, use SymbolPrePostSpawnable instead.")]
        void OnSymbolUpdated();
    }
}
