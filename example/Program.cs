/*
 * Drives the list screen's presenters from the console, with one object serving as both the list
 * view and the entry dialog's view. Main loads the mask list. For each of three descriptions it
 * opens a new entry dialog with an empty id, types the text after Load, saves, and reloads the
 * list before the next one. The third text repeats the first, so its save meets a duplicate, and
 * the resulting info text is printed. Finally the stored masks are printed with their sort order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationPresenter;
using Obtedex.EncoreBasic.OrganizationViewInterface;

namespace Example
{
    /// <summary>
    /// Plays the program's list screen on the console: adds two mask entries through the entry
    /// dialog's presenter, tries a duplicate and prints the stored mask list.
    /// </summary>
    public class ConsoleListView : IListView, IDescriptionView
    {
        public string InfoText { set { Console.WriteLine("  info: " + value); } }
        public Color InfoForeColor { set { } }
        public Color InfoBackColor { set { } }

        public IList<EncoreListItem> ListItems { get; set; }
        /// <summary>
        /// Fixed to Mask, so both the list presenter and the dialog work on the mask list.
        /// </summary>
        public ListTypes ListType { get { return ListTypes.Mask; } }
        public void SetListTypes(IList<GenericListItem> listTypes) { }
        public void ShowPhysicians(IList<PhysicianData> physicians) { }

        public string Description { get; set; }
        public string InitialDescription { get { return string.Empty; } }
        public bool SaveEnabled { set { } }
        public void SetTitle(string title) { Console.WriteLine(title); }
        public void SetItemName(string itemName) { }

        public static void Main()
        {
            ConsoleListView view = new ConsoleListView();
            ListViewPresenter listPresenter = new ListViewPresenter(view);
            listPresenter.GetListData((int)ListTypes.Mask);
            foreach (string mask in new[] { "Nasal mask", "Full face mask", "Nasal mask" })
            {
                DescriptionPresenter dialog = new DescriptionPresenter(listPresenter, view, Guid.Empty);
                dialog.Load();
                // Set after Load, because Load fills Description from InitialDescription and would
                // otherwise overwrite this with the empty string.
                view.Description = mask;
                dialog.Save();
                // Reloads ListItems so it holds the entries saved so far before the next dialog is
                // created.
                listPresenter.GetListData((int)ListTypes.Mask);
            }
            Console.WriteLine("Stored masks:");
            foreach (EncoreListItem item in view.ListItems)
            {
                Console.WriteLine("  " + item.SortOrder + " " + item.DataValue);
            }
        }
    }
}
