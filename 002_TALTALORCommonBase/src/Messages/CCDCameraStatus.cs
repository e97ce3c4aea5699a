/*
 * Message carrying three camera status flags, all false by default.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class CCDCameraStatus : BaseMessage
    {
        public bool CameraOpen = false;
        public bool CameraConnect = false;
        public bool ImageGrabbed = false;

    }
}
