/*
 * Tests ListViewPresenter against a FakeView. Each test starts in an empty temporary working
 * folder set up by StoreTest, so every store begins empty. Tests seed stores through the list
 * factories (MaskList, PhysicianList, Settings), call the presenter, and then read what it wrote
 * into the view: ListItems, Physicians, and the info text and colours. The error tests put a bad
 * file or a folder at a store's file name (Accessory.bin, Mask.bin, Physician.bin) in that working
 * folder to make reading or writing fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Encore.DataContainers;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using Obtedex.EncoreBasic.Infrastructure.Utilities;
using Obtedex.EncoreBasic.OrganizationPresenter;
using Xunit;

namespace Tests
{
    public class ListViewTests : StoreTest
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets a fresh view and
        /// presenter.
        /// </summary>
        private readonly FakeView _view = new FakeView();
        private readonly ListViewPresenter _presenter;

        public ListViewTests()
        {
            _presenter = new ListViewPresenter(_view);
        }

        /// <summary>
        /// Loads the list into the view, then projects its texts. The Select is deferred, but the
        /// Assert calls enumerate it at once, before the next load.
        /// </summary>
        private IEnumerable<string> Shown(ListTypes listType)
        {
            _presenter.GetListData((int)listType);
            return _view.ListItems.Select(item => item.DataValue);
        }

        /// <summary>
        /// Saves right after adding, so the presenter finds the physician in the store. The
        /// instance is returned so tests can use its PhysicianGuid.
        /// </summary>
        private static PhysicianData StorePhysician(PhysicianList list, string first, string last)
        {
            PhysicianData physician = new PhysicianData { FirstName = first, LastName = last };
            list.AddPhysician(physician);
            list.Save();
            return physician;
        }

        [Fact]
        public void GetListData_OffersEveryListTypeAndShowsStoredEntriesBySortOrder()
        {
            MaskList masks = MaskList.Factory();
            // The sort orders are reversed against the insertion order. "Nasal" (0) must come
            // before "Full face" (1), so masks.First(), which is "Full face", is expected at index
            // 1.
            masks.AddMask(new MaskData { EquipmentGuid = Guid.NewGuid(), Description = "Full face", SortOrder = 1 });
            masks.AddMask(new MaskData { EquipmentGuid = Guid.NewGuid(), Description = "Nasal", SortOrder = 0, Active = true });

            // No call has been made yet, so the presenter already offers the type choices after
            // construction: every ListTypes name, in declaration order.
            Assert.Equal(Enum.GetNames(typeof(ListTypes)), _view.ListTypeChoices.Select(item => item.DataValue));
            Assert.Equal(new[] { "Nasal", "Full face" }, Shown(ListTypes.Mask));
            Assert.True(_view.ListItems[0].Active);
            Assert.Equal(masks.First().EquipmentGuid, _view.ListItems[1].DataID);
        }

        [Fact]
        public void GetListData_Devices_OnlyThoseSoldInStoredCountry()
        {
            // Each Save replaces the stored country, and each load applies the current one. USA
            // shows three devices and FRA two, with "Fixed-pressure device" in both.
            Settings.Factory().Save(new SettingsData { Address = new AddressData { Country = "USA" } });
            Assert.Equal(new[] { "Fixed-pressure device", "Auto-adjusting device", "Bilevel device" }, Shown(ListTypes.Device));

            Settings.Factory().Save(new SettingsData { Address = new AddressData { Country = "FRA" } });
            Assert.Equal(new[] { "Fixed-pressure device", "Travel device" }, Shown(ListTypes.Device));
        }

        [Fact]
        public void GetListData_Physicians_ShownByName()
        {
            StorePhysician(PhysicianList.Factory(), "Ann", "Lee");

            // A physician is shown as "Last, First".
            Assert.Equal(new[] { "Lee, Ann" }, Shown(ListTypes.Physician));
        }

        [Fact]
        public void GetListData_UnknownListType_GivesEmptyList()
        {
            // A leftover row is added first, so an empty result proves the load cleared the view's
            // list.
            _view.ListItems.Add(new EncoreListItem(Guid.NewGuid(), "left over", true, 0));

            // 99 is cast to ListTypes but is not one of its named members.
            Assert.Empty(Shown((ListTypes)99));
        }

        [Fact]
        public void GetListData_UnreadableStore_ShowsError()
        {
            // Text that is not a stored list sits at the accessory store's file name, so loading
            // must fail with the unknown-error message in error colours.
            File.WriteAllText("Accessory.bin", "not a list");

            _presenter.GetListData((int)ListTypes.Accessory);
            AssertError(_view, "ListTypesGetDataError_Unknown");
        }

        /// <summary>
        /// Each type is paired with a different one to prove that saving one list type leaves the
        /// other store empty.
        /// </summary>
        [Theory]
        [InlineData(ListTypes.Accessory, ListTypes.Mask)]
        [InlineData(ListTypes.Humidifier, ListTypes.Accessory)]
        [InlineData(ListTypes.Mask, ListTypes.Humidifier)]
        public void SaveList_AddsThenUpdatesEntriesOfCurrentListType(ListTypes listType, ListTypes otherType)
        {
            _view.ListType = listType;
            // Guid.Empty marks new entries. They are sent as B(1), A(0), shown sorted as A, B, and
            // stored with a new non-empty ID.
            Assert.True(_presenter.SaveList(new[] { new EncoreListItem(Guid.Empty, "B", true, 1), new EncoreListItem(Guid.Empty, "A", true, 0) }));
            AssertSuccess(_view, "ListSaveSuccess");
            Assert.Equal(new[] { "A", "B" }, Shown(listType));
            Assert.NotEqual(Guid.Empty, _view.ListItems[0].DataID);

            // Sending A's stored ID updates it rather than adding a row. With sort order 2 it
            // moves after B(1), so two rows remain: B, A2.
            Assert.True(_presenter.SaveList(new[] { new EncoreListItem(_view.ListItems[0].DataID, "A2", false, 2) }));
            Assert.Equal(new[] { "B", "A2" }, Shown(listType));
            Assert.False(_view.ListItems[1].Active);
            Assert.Empty(Shown(otherType));
        }

        [Fact]
        public void SaveList_Physicians_AddsToPhysicianStoreAndKeepsStoredOnes()
        {
            PhysicianData lee = StorePhysician(PhysicianList.Factory(), "Ann", "Lee");
            _view.ListType = ListTypes.Physician;

            // Lee is sent with its stored ID and display text, and Roe as a new entry with only a
            // last name.
            Assert.True(_presenter.SaveList(new[] { new EncoreListItem(lee.PhysicianGuid, "Lee, Ann", true, 0), new EncoreListItem(Guid.Empty, "Roe", true, 1) }));
            Assert.Empty(MaskList.Factory());
            Assert.Equal(new[] { "Lee", "Roe" }, PhysicianList.Factory().Select(physician => physician.LastName).OrderBy(name => name));
            // The stored first name survives, so resaving Lee's display text did not overwrite the
            // physician's fields.
            Assert.Equal("Ann", PhysicianList.Factory().GetPhysician(lee.PhysicianGuid).FirstName);
        }

        [Fact]
        public void SaveList_Devices_UpdatesOnly()
        {
            // For CAN the store holds four devices but shows three. The third shown row is edited
            // on a copy and saved alone.
            Settings.Factory().Save(new SettingsData { Address = new AddressData { Country = "CAN" } });
            _view.ListType = ListTypes.Device;
            Shown(ListTypes.Device);
            IList<EncoreListItem> items = _presenter.GetCopyOfListItems();
            items[2].DataValue = "Bilevel";
            items[2].Active = false;

            Assert.True(_presenter.SaveList(new[] { items[2] }));
            Assert.Equal(new[] { "Fixed-pressure device", "Auto-adjusting device", "Bilevel" }, Shown(ListTypes.Device));
            Assert.False(_view.ListItems[2].Active);
            // The device store still holds four entries after the save, so the edit updated a row
            // and added none.
            Assert.Equal(4, DeviceList.Factory().Count());
        }

        [Fact]
        public void SaveList_StoreCannotBeWritten_ShowsError()
        {
            // A folder at the mask store's file name makes the save fail, so SaveList returns
            // false and shows the error.
            BlockStore("Mask.bin");
            _view.ListType = ListTypes.Mask;

            Assert.False(_presenter.SaveList(new[] { new EncoreListItem(Guid.Empty, "Nasal", true, 0) }));
            AssertError(_view, "SaveListError_Unknown");
        }

        [Fact]
        public void GetCopyOfListItems_NumbersRowsInOrder()
        {
            // Rows carry sort orders 7 and 3. The copy keeps the view's row order (B, A) and
            // renumbers them 0 and 1 by position.
            _view.ListItems = new List<EncoreListItem> { new EncoreListItem(Guid.NewGuid(), "B", true, 7), new EncoreListItem(Guid.NewGuid(), "A", true, 3) };

            IList<EncoreListItem> copy = _presenter.GetCopyOfListItems();
            Assert.Equal(new[] { "B", "A" }, copy.Select(item => item.DataValue));
            Assert.Equal(new[] { 0, 1 }, copy.Select(item => item.SortOrder));
        }

        [Fact]
        public void IsDuplicate_RefusesAnotherEntrysText_AllowsEntryItsOwn()
        {
            Guid nasal = Guid.NewGuid();
            _view.ListItems.Add(new EncoreListItem(nasal, "Nasal", true, 0));

            // Both a new entry (Guid.Empty) and a different ID count as duplicates. Only the row's
            // own ID may keep its text.
            Assert.True(_presenter.IsDuplicate("Nasal", Guid.Empty));
            Assert.True(_presenter.IsDuplicate("Nasal", Guid.NewGuid()));
            Assert.False(_presenter.IsDuplicate("Nasal", nasal));
            Assert.False(_presenter.IsDuplicate("Full face", Guid.Empty));
            // The three-argument overload throws ArgumentNullException when its first argument is
            // null.
            Assert.Throws<ArgumentNullException>(() => _presenter.IsDuplicate(null, "Nasal", nasal));
        }

        [Fact]
        public void Messages_ShowResourceTextsInTheirColours_AndGetSettingsReadsStore()
        {
            Settings.Factory().Save(new SettingsData { Address = new AddressData { Country = "GBR" } });

            _presenter.DisplayDefaultInfoText();
            AssertInfo(_view, "DisplayListsView_InitialText", EncoreBasicColor.InfoText, EncoreBasicColor.Solstice);
            _presenter.DisplaySuccessMessage("ListSaveSuccess");
            AssertSuccess(_view, "ListSaveSuccess");
            _presenter.DisplayErrorMessage("SaveListError_Unknown");
            AssertError(_view, "SaveListError_Unknown");
            // The physician info text is empty, and the background is left at Solstice from
            // DisplayDefaultInfoText.
            _presenter.DisplayPhysicianInfoText();
            Assert.Equal(string.Empty, _view.InfoText);
            Assert.Equal(EncoreBasicColor.Solstice, _view.InfoBackColor);
            Assert.Equal("GBR", _presenter.GetSettings().Address.Country);
        }

        [Fact]
        public void Physicians_ShownThenDeletedFromStore()
        {
            PhysicianList list = PhysicianList.Factory();
            PhysicianData lee = StorePhysician(list, "Ann", "Lee");
            PhysicianData roe = StorePhysician(list, "Bo", "Roe");

            // Physicians are listed in the view in storage order. Deleting one refreshes the view
            // and removes it from the store.
            _presenter.ShowPhysicianListRequested();
            Assert.Equal(new[] { "Lee", "Roe" }, _view.Physicians.Select(physician => physician.LastName));
            Assert.True(_presenter.DeletePhysician(lee.PhysicianGuid));
            Assert.Equal(new[] { roe.PhysicianGuid }, _view.Physicians.Select(physician => physician.PhysicianGuid));
            Assert.Equal(new[] { roe.PhysicianGuid }, PhysicianList.Factory().Physicians.Keys);
        }

        [Fact]
        public void DeletePhysician_StoreCannotBeWritten_ReturnsFalse()
        {
            // With the physician store blocked, DeletePhysician reports failure by returning false
            // rather than throwing.
            BlockStore("Physician.bin");

            Assert.False(_presenter.DeletePhysician(Guid.NewGuid()));
        }
    }
}
