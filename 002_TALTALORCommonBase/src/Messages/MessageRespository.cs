/*
 * Acts as the single outgoing message queue. The first read of Instance creates it and starts a
 * background thread. About every 400 ms that thread posts each queued message, head first, as a
 * notification on the "Process" publisher. Each notification is named after the message's class
 * and carries the message's JSON text. Producers only call Add on Instance.
 */
using Cimetrix.CimControlFramework.Notifications;
using TALTALOR.Common.Logging;
using System;
using System.Threading;

namespace TALTALOR.Common.Base.Messages
{
    public class MessageRespository : CommandRepository<BaseMessage>
    {
        private static MessageRespository _instance;
        public const string PROCESS_NAME = "Process";
        public static MessageRespository Instance
        {
            get
            {
                // Double-checked creation under a lock on the type, so concurrent first reads
                // build only one instance and start only one thread.
                if (_instance == null)
                {
                    lock (typeof(MessageRespository))
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageRespository();
                        }
                    }
                }

                return _instance;
            }
        }

        private readonly int _period = 400;
        private readonly Publisher _publisher;
        private readonly System.Threading.Thread _t;
        private MessageRespository()
        {
            _publisher = new Publisher(PROCESS_NAME);
            // A background thread that loops forever; it ends with the process.
            _t = new Thread(new ThreadStart(Run));
            _t.IsBackground = true;
            _t.Start();
        }

        private void Run()
        {
            // Nothing ever sets this event, so WaitOne always times out and works as a 400 ms
            // pause between drains.
            var resetEvent = new AutoResetEvent(false);
            while (true)
            {
                PublishMessages();
                resetEvent.WaitOne(_period);
            }
        }


        private void PublishMessages()
        {
            // Keeps posting until the queue is empty, so messages added during a drain go out in
            // the same pass.
            while (Size > 0)
            {
                try
                {
                    var message = First();
                    string jsonData = message.ToString();
                    // For example, a StartProcessMessage is posted under the name
                    // "StartProcessMessage".
                    string methodName = message.GetType().Name;
                    _publisher.PostNotification(methodName, jsonData);
                    // Removes only after a successful post. If posting throws, the error is logged
                    // and the head stays queued for the next wake-up.
                    Remove(message);
                    
                }
                catch (Exception e)
                {
                    Log.WriteExceptionCatch(PROCESS_NAME, e);
                    // Leaving the loop stops a message that keeps failing from being retried
                    // without a pause; the next attempt waits for the next period.
                    break;
                }
            }
        }
    }
}
