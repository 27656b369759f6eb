using Microsoft.Win32;
using Serilog;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;

namespace JalviLor.Manager
{
    /// <summary>
    /// Carries arguments from a new instance to the first one. Because of MarshalByRefObject, calls
    /// run in the process that created the object. The properties are static, so values set through
    /// the proxy are seen process-wide.
    /// </summary>
    [Serializable]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    class InstanceProxy : MarshalByRefObject
    {
        #region Public Properties
        /// <summary>
        /// Indikuje, zda aplikace je nově spuštěna jako první instance
        /// </summary>
        public static bool IsFirstInstance { get; internal set; }

        /// <summary>
        /// Řetězce s parametry z příkazové řádky. Pokud jde o první instanci, paramtetry jsou prázdné
        /// </summary>
        public static string[] CommandLineArgs { get; internal set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Tato metoda je aktivována klientem, když chce poslat argumenty z nové instance na první.
        /// </summary>
        /// <param name="isFirstInstance">Indikuje, zda aplikace je nově spuštěna jako první instance</param>
        /// <param name="commandLineArgs">Pole řetezců s parametry z příkazové řádky pro novou instanci</param>
        public void SetCommandLineArgs(bool isFirstInstance, String[] commandLineArgs)
        {
            // Each call replaces the previous values; nothing is queued.
            IsFirstInstance = isFirstInstance;
            CommandLineArgs = commandLineArgs;
        }
        #endregion
    }
}
namespace JalviLor.Manager
{
    #region InstanceCallbackEventArgs
    /// <summary>
    /// Parametry pro InstanceCallbackEvent
    /// </summary>
    public class InstanceCallbackEventArgs : EventArgs
    {
        #region Internal (loucí) Constructor
        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        /// <param name="isFirstInstance">Indikuje, zda aplikace je nově spuštěna jako první instance</param>
        /// <param name="commandLineArgs">Řetězce s parametry předanými z příkazové řádky nebo adresy z browseru pro novou instanci aplikace</param>
        internal InstanceCallbackEventArgs(Boolean isFirstInstance, String[] commandLineArgs)
        {
            // The array is stored as given, without copying.
            IsFirstInstance = isFirstInstance;
            CommandLineArgs = commandLineArgs;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Indikuje, zda aplikace je nově spuštěna jako první instance
        /// </summary>
        public Boolean IsFirstInstance { get; private set; }

        /// <summary>
        /// Řetězce s parametry předanými z příkazové řádky nebo adresy z browseru pro novou instanci aplikace
        /// </summary>
        public String[] CommandLineArgs { get; private set; }
        #endregion
    }
    #endregion
}
