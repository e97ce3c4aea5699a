/*
 * Message that starts a run with the chosen recipe; by default it clears the wafer map but keeps
 * earlier results.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class StartProcessMessage : BaseMessage
    {
        /// <summary>
        /// 所选配方
        /// </summary>
        public string PPID = "";

        public bool isStress = false;

        public bool ClearResult = false;
        public bool ClearWaferMap = true;

    }
}
