/*
 * Polls a remote message service and publishes message counts through one shared instance.
 * Creating that instance starts a WinForms timer and fetches once at once; after that each tick
 * stops the timer, awaits RecieveMessages, discards any exception and restarts the timer.
 * RecieveMessages is static but writes both counts into Instance, and only a change in the unread
 * count raises MessagesChanged.
 */
using ObriNo.Licensing.Clients.Messages;
using System;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.Common.Licensing;

namespace SoldeVik.IxdaVan.Tools.MessagesCenter
{
    public class MessagesCenterManager
    {
        /// <summary>
        /// The constructor runs when this static field is initialised, so the first access to the
        /// type also starts the timer and sends the first request.
        /// </summary>
        private static readonly MessagesCenterManager _instance = new MessagesCenterManager();

        public event EventHandler MessagesChanged;

        /// <summary>
        /// -1 means "not fetched yet". A fetched unread count is never negative, so the first
        /// successful fetch always differs and raises MessagesChanged.
        /// </summary>
        private int _UnreadMessageCount = -1;
        private int _MessageCount = -1;
        private System.Windows.Forms.Timer _Timer;

        private MessagesCenterManager()
        {
            InitTimer();
        }

        public static MessagesCenterManager Instance
        {
            get { return _instance; }
        }

        public int UnreadMessageCount
        {
            get
            {
                return _UnreadMessageCount;
            }
            set
            {
                // An unchanged value raises no event. Handlers get null for both sender and args.
                if (_UnreadMessageCount != value)
                {
                    _UnreadMessageCount = value;
                    if (MessagesChanged != null)
                        MessagesChanged(null, null);
                }
            }
        }

        public int MessageCount
        {
            get { return _MessageCount; }
            // Unlike UnreadMessageCount, setting this raises no event.
            set
            {
                _MessageCount = value;
            }
        }

        private void InitTimer()
        {
            // The old handler is detached and the old timer disposed first, so a repeat call
            // cannot leave two timers ticking.
            if (_Timer != null)
            {
                _Timer.Tick -= _Timer_Tick;
                _Timer.Dispose();
                _Timer = null;
            }

            _Timer = new System.Windows.Forms.Timer { Interval = 3 * 60 * 60 * 1000, Enabled = true }; // 3 hours
            _Timer.Tick += _Timer_Tick;
            // This direct call fetches at startup instead of waiting for the first interval to
            // pass.
            _Timer_Tick(null, null);
        }

        private async void _Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping the timer before the await and restarting it in finally means ticks
                // cannot overlap while a request is pending, and each interval is counted again
                // from the end of a fetch.
                if (_Timer != null) _Timer.Stop();
                try
                {
                    await RecieveMessages();
                }
                catch (Exception)
                { }
            }
            finally
            {
                if (_Timer != null) _Timer.Start();
            }
        }

        public static async Task<Message[]> RecieveMessages()
        {
            Message[] messages = null;
            var license = License.TimeLimitedLicense;
            // With no license or no Lic, Guid.Empty is used and an empty string is sent in place
            // of an identifier.
            Guid guid = license != null && license.Lic != null ? license.Lic.GlobalId : Guid.Empty;

            try
            {
                var svcClient = new global::IxdaVan.MessageClient(global::IxdaVan.StringLookup.Decrypt("https://messages.example:58550", 58550), global::IxdaVan.AppPaths.BuildInfo.ProductName, global::IxdaVan.AppPaths.BuildInfo.BuildTag, global::IxdaVan.MachineIdentity.MachineId, guid != Guid.Empty ? guid.ToString() : string.Empty);
                messages = await svcClient.ReceiveMessagesAsync(false);
                Instance.MessageCount = messages.Length;
                // Counts the messages whose Read flag is false.
                Instance.UnreadMessageCount = messages == null ? 0 : messages.Count(m => !m.Read);
            }
            finally
            {
                // This replacement only changes the returned value. An exception thrown in the try
                // block still propagates to the caller.
                if (messages == null)
                    messages = new Message[0];
            }
            return messages;
        }

        public async void UpdateReadFlags()
        {
            // Reads GlobalId directly, so TimeLimitedLicense and its Lic must both be set before
            // this is called.
            var guid = License.TimeLimitedLicense.Lic.GlobalId;
            var svcClient = new global::IxdaVan.MessageClient(global::IxdaVan.StringLookup.Decrypt("https://messages.example:58550", 58550), global::IxdaVan.AppPaths.BuildInfo.ProductName, global::IxdaVan.AppPaths.BuildInfo.BuildTag, global::IxdaVan.MachineIdentity.MachineId, guid.ToString());
            Random r = new Random((int)DateTime.Now.ToFileTime());
            var messages = await svcClient.ReceiveMessagesAsync(false);
            for (int j = 0; j < (messages == null ? 0 : messages.Length); j++)
            {
                // Next(0, 2) returns 0 or 1, so each message gets read set to true when the draw
                // is 1. The SetReadAsync calls are not awaited.
                var flag = r.Next(0, 2);
                messages[j].SetReadAsync(flag > 0);
            }
        }
    }
}
