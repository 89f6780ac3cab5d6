/*
 * Keeps a process-wide registry of settings items of one kind. The static list lives in the
 * generic base, so ValidationRulesCollection and FieldFormattersCollection each get their own
 * list. Items are the instances passed in; each is added under a new Id, then found or swapped in
 * place by that Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CEActValidation.Settings.FieldFormatters;
using CEActValidation.Settings.ValidationRules;

namespace CEActValidation.Settings
{
    // The project's items of one kind
    public abstract class SettingsItemsCollection<T> where T : SettingsItemBase
    {
        static readonly List<T> items = new List<T>();

        public static T GetItem(Guid id)
        {
            return items.FirstOrDefault(p => p.Id == id);
        }

        public static void AddItemGlobal(T item, bool useDescription)
        {
            item.Id = Guid.NewGuid();
            if (useDescription)
            {
                string description = item.Description;
                // Suffixes are always built from the original description: with "Invoice" and
                // "Invoice (2)" already taken, the item becomes "Invoice (3)".
                for (int i = 2; items.Any(p => p.Description == item.Description); i++)
                    item.Description = description + " (" + i + ")";
            }

            items.Add(item);
        }

        public static void ReplaceItemGlobal(T item)
        {
            // An item whose Id is not listed makes FindIndex return -1, and the indexer then
            // throws.
            items[items.FindIndex(p => p.Id == item.Id)] = item;
        }
    }

    public class ValidationRulesCollection : SettingsItemsCollection<ValidationRuleBase>
    {
    }

    public class FieldFormattersCollection : SettingsItemsCollection<FieldFormatterBase>
    {
    }
}
