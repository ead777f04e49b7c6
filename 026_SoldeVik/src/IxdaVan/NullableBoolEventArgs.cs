namespace IxdaVan
{
    using System;

    /// <summary>
    /// The custom event args carrying a nullable boolean value.
    /// </summary>
    internal class NullableBoolEventArgs : EventArgs
    {
        private Nullable<Boolean> value;

        /// <summary>
        /// Initializes a new instance of the <see cref="NullableBoolEventArgs"/> class with the specified value.
        /// </summary>
        /// <param name="chk">The value carried by the event args.</param>
        public NullableBoolEventArgs(Nullable<Boolean> chk)
        {
            this.Value = chk;
        }

        /// <summary>
        /// Gets the value carried by the event args.
        /// </summary>
        public Nullable<Boolean> Value
        {
            get { return this.value; }
            private set { this.value = value; }
        }
    }
}
