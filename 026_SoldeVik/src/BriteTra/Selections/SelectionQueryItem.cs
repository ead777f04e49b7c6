/*
 * Holds a named selection query (a display name, an expression string and a UID) together with the
 * set of feature IDs linked to it. The IDs live in a HashSet, so adding an ID that is already
 * present has no effect and insertion order is not kept. FeaturesCount is stored apart from that
 * set: adding, removing or clearing IDs does not change it, and only assigning it raises
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;

namespace BriteTra.Selections
{
    using System;
    using System.ComponentModel;

    public class SelectionQueryItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private HashSet<int> _featureIds = new HashSet<int>();
        public SelectionQueryItem(string name, string expression)
        {
            this.Name = name;
            this.Expression = expression;
            // Each instance built here gets a fresh GUID string, so two queries with equal name
            // and expression still have different UIDs.
            var g = Guid.NewGuid();
            this.UID = g.ToString();
        }
        public SelectionQueryItem(string name, string expression, string uid)
        {
            this.Name = name;
            this.Expression = expression;
            this.UID = uid;
        }
        public string Name
        {
            get;
            set;
        }

        public string Expression
        {
            get;
            set;
        }

        public string UID
        {
            get;
            set;
        }
        public IEnumerable<int> FeatureIDs
        {
            get { return _featureIds; }
        }
        private int _featureCount;
        public int FeaturesCount
        {
            get { return _featureCount; }
            set
            {
                _featureCount = value;
                OnPropertyChanged(ReflectionUtils.GetName(() => FeaturesCount));
            }
        }
        public void AddFeatureID(int id)
        {
            _featureIds.Add(id);
        }
        public void AddListIDs(IEnumerable<int> ids)
        {
            // Checked up front so the exception names the ids argument; an empty sequence leaves
            // the set unchanged.
            if (ids == null) throw new ArgumentNullException("ids");
            _featureIds.UnionWith(ids);
        }
        public void RemoveListIDs(IEnumerable<int> ids)
        {
            if (ids == null) throw new ArgumentNullException("ids");
            _featureIds.ExceptWith(ids);
        }
        public void ClearFeaturesIDs()
        {
            _featureIds.Clear();
        }
        public override string ToString()
        {
            // For example, Name "Roads" and Expression "TYPE = 1" give "Roads: TYPE = 1".
            return string.Format("{0}: {1}",Name ,Expression);
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed after the null check cannot cause a null
            // invocation.
            var handler = PropertyChanged;
            if(handler!=null)
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
