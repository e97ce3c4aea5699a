/*
 * Base class for queued process messages: each one carries a MessageType and turns itself into
 * JSON text in ToString.
 */
namespace TALTALOR.Common.Base.Messages
{
    public abstract class BaseMessage
    {
        /// <summary>
        /// Defaults to Unknown, the first member, with value 0.
        /// </summary>
        public MessageType ProcessType;
        public override string ToString()
        {
            // MessageRespository posts this text, and CommandRepository.Remove matches entries by
            // comparing this same text.
            return JsonHelper.SerializeObject(this);
        }
    }

    public enum MessageType
    {
        Unknown,
        Load,
        Start,
        Alignment,
        Completed,
        Unload,
        

        /// <summary>
        /// 单点数据
        /// </summary>
        SinglePointResult,
        /// <summary>
        /// 单点开始
        /// </summary>
        SinglePointStart,
        /// <summary>
        /// 单点异常终止
        /// </summary>
        SinglePointComplete,
    }
}
