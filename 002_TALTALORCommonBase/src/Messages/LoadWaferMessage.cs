namespace TALTALOR.Common.Base.Messages
{
    /// <summary>
    /// 加片信息
    /// </summary>
    public class LoadWaferMessage : BaseMessage
    {
        /// <summary>
        /// 加片
        /// </summary>
        public string PPID = "";

    }
}
