using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL;
using System.Collections.ObjectModel;
using System.Linq;

namespace MetadataEditor.Common {
    [Serializable()]
    public class BeforeMetadataSaveEventArgs : System.ComponentModel.CancelEventArgs {

        /// <summary>
        /// Initializes a new instance of the <see cref="BeforeMetadataSaveEventArgs"/> class.
        /// </summary>
        /// <param name="managers">A list of metadata managers where user's entered data.</param>
        public BeforeMetadataSaveEventArgs(IEnumerable<MetadataManagerBase> managers)
            : this(managers, false) {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BeforeMetadataSaveEventArgs"/> class.
        /// </summary>
        /// <param name="managers">A list of metadata managers where user's entered data.</param>
        /// <param name="cancel">Pass true if you want to cancel save data; otherwise false.</param>
        public BeforeMetadataSaveEventArgs(IEnumerable<MetadataManagerBase> managers, bool cancel)
            : base(cancel) {
            this.Managers = new ReadOnlyCollection<MetadataManagerBase>(managers.ToList());
        }

        /// <summary>
        /// Gets list of metadata managers.
        /// </summary>
        public IList<MetadataManagerBase> Managers { get; private set; }
    }
}
