using System;
using System.ComponentModel;
using System.Windows;

namespace IxdaVan
{
    /// <summary>
    /// Event data for a request to show a message box.
    /// </summary>
    internal class MessageBoxRequestEventArgs : EventArgs
    {
        public MessageBoxRequestEventArgs(
            string message,
            MessageBoxButton button,
            MessageBoxImage image = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            if (!Enum.IsDefined(typeof(MessageBoxButton), button))
                throw new InvalidEnumArgumentException("button", (int) button, typeof(MessageBoxButton));
            if (!Enum.IsDefined(typeof(MessageBoxImage), image))
                throw new InvalidEnumArgumentException("image", (int) image, typeof(MessageBoxImage));
            if (!Enum.IsDefined(typeof(MessageBoxResult), defaultResult))
                throw new InvalidEnumArgumentException("defaultResult", (int) defaultResult, typeof(MessageBoxResult));

            Message = message;
            Button = button;
            Image = image;
            DefaultResult = defaultResult;
        }

        /// <summary>
        /// Gets the Message.
        /// </summary>
        /// <value>The Message.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the Button.
        /// </summary>
        /// <value>The Button.</value>
        public MessageBoxButton Button { get; private set; }

        /// <summary>
        /// Gets the Image.
        /// </summary>
        /// <value>The Image.</value>
        public MessageBoxImage Image { get; private set; }

        /// <summary>
        /// Gets the default result.
        /// </summary>
        /// <value>The default result.</value>
        public MessageBoxResult DefaultResult { get; private set; }

        /// <summary>
        /// Gets or sets the Result.
        /// </summary>
        /// <value>The Result.</value>
        public MessageBoxResult Result { get; set; }
    }
}
