using System;
using CECommon;

namespace CEActValidation.Settings
{
    // What validation rules and field formatters share
    [Serializable]
    public abstract class SettingsItemBase
    {
        /// <summary>
        /// Routes refer to an item by this Id; AddItemGlobal always replaces it with a new one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Description { get; set; }

        // A rule or formatter with subitems stores them with it
        public virtual void StoreItems()
        {
        }

        public virtual void UnStoreItems()
        {
        }

        public virtual void UpdateFromStored(RulePasteLogic logic)
        {
        }
    }
}
