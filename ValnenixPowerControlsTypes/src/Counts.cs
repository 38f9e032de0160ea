using System;
using System.Collections.Generic;
using System.Linq;
using Valnenix.PowerControls.Types.Enumerations;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// The kinds of children a count or a child query asks for.
    /// </summary>
    [Flags]
    public enum PowerControlsObjectTypes
    {
        None = 0,
        Sites = 1,
        Lists = 2,
        HiddenLists = 4,
        Folders = 8,
        HiddenFolders = 16,
        ListItems = 32,
        HiddenListItems = 64,
        SqlRows = 128
    }

    /// <summary>
    /// A count per object type. Types never set count 0.
    /// </summary>
    public class ObjectCounts
    {
        private static readonly PowerControlsObjectType[] ourObjectTypes =
            (PowerControlsObjectType[])Enum.GetValues(typeof(PowerControlsObjectType));

        private readonly Dictionary<PowerControlsObjectType, int> counts = new Dictionary<PowerControlsObjectType, int>();

        public ObjectCounts()
        {
        }

        public ObjectCounts(ObjectCounts other)
        {
            if (other != null)
            {
                foreach (var pair in other.counts)
                {
                    counts[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Every object type, in the order the reports list them.
        /// </summary>
        public static IEnumerable<PowerControlsObjectType> ObjectTypes
        {
            get { return ourObjectTypes; }
        }

        public int this[PowerControlsObjectType type]
        {
            get
            {
                int count;
                return counts.TryGetValue(type, out count) ? count : 0;
            }
            set { counts[type] = value; }
        }

        public void Reset()
        {
            counts.Clear();
        }

        /// <summary>
        /// Adds the counts of other to these, type by type.
        /// </summary>
        public void Add(ObjectCounts other)
        {
            if (other == null)
            {
                return;
            }

            foreach (var pair in other.counts)
            {
                this[pair.Key] += pair.Value;
            }
        }
    }

    /// <summary>
    /// The counts of a store or a selection as the count and copy processes gather them.
    /// </summary>
    public class PowerControlsObjectCounts : ObjectCounts
    {
        public PowerControlsObjectCounts()
        {
        }

        public PowerControlsObjectCounts(ObjectCounts other)
            : base(other)
        {
        }

        /// <summary>
        /// Counts one object under its own type; a sub-site (Web) counts as a site, and a store
        /// is not counted (only what it holds), as the processes report them.
        /// </summary>
        public void AddPowerControlsObject(IPowerControlsObject pcObject)
        {
            if (pcObject != null && pcObject.ObjectType != PowerControlsObjectType.DataStore)
            {
                this[pcObject.ObjectType == PowerControlsObjectType.Web ? PowerControlsObjectType.Site : pcObject.ObjectType]++;
            }
        }

        public int NumberOfSites
        {
            get { return this[PowerControlsObjectType.Site]; }
            set { this[PowerControlsObjectType.Site] = value; }
        }

        public int NumberOfLists
        {
            get { return this[PowerControlsObjectType.List]; }
            set { this[PowerControlsObjectType.List] = value; }
        }

        public int NumberOfHiddenLists
        {
            get { return this[PowerControlsObjectType.HiddenList]; }
            set { this[PowerControlsObjectType.HiddenList] = value; }
        }

        public int NumberOfFolders
        {
            get { return this[PowerControlsObjectType.Folder]; }
            set { this[PowerControlsObjectType.Folder] = value; }
        }

        public int NumberOfHiddenFolders
        {
            get { return this[PowerControlsObjectType.HiddenFolder]; }
            set { this[PowerControlsObjectType.HiddenFolder] = value; }
        }

        public int NumberOfItems
        {
            get { return this[PowerControlsObjectType.Item]; }
            set { this[PowerControlsObjectType.Item] = value; }
        }

        public int NumberOfHiddenItems
        {
            get { return this[PowerControlsObjectType.HiddenItem]; }
            set { this[PowerControlsObjectType.HiddenItem] = value; }
        }

        public int NumberOfSqlRows
        {
            get { return this[PowerControlsObjectType.TableRow]; }
            set { this[PowerControlsObjectType.TableRow] = value; }
        }
    }
}
