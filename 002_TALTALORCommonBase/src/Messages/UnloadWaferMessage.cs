/*
 * Message for unloading a wafer, carrying the recipe as PPID.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class UnloadWaferMessage : BaseMessage
    {
        /// <summary>
        /// 卸片
        /// </summary>
        public string PPID = "";

    }
}
