/*
 * Checks the entry dialog and physician dialog presenters against fake views and the file-backed
 * lists. Entry tests work through a main list presenter. Open reloads its grid, sets the dialog's
 * initial text and builds a DescriptionPresenter on a child list presenter, so each dialog sees
 * the entries saved before it. Results are read back through fresh MaskList or PhysicianList
 * objects, which read the stored files again. Messages are checked by resource key, with the list
 * type's name in the key.
 */
using System;
using System.Globalization;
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
    public class DescriptionTests : StoreTest
    {
        /// <summary>
        /// The main view stands for the list screen and supplies the list type and grid; the dialog
        /// view collects title, description and messages.
        /// </summary>
        private readonly FakeView _main = new FakeView();
        private readonly FakeView _dialog = new FakeView();
        private readonly ListViewPresenter _mainPresenter;

        public DescriptionTests()
        {
            _mainPresenter = new ListViewPresenter(_main);
        }

        /// <summary>
        /// Opens the entry dialog as the list screen does, with its own list presenter on the main one.
        /// </summary>
        private DescriptionPresenter Open(Guid itemId, string initialDescription)
        {
            _mainPresenter.GetListData((int)_main.ListType);
            // Set before Load, which copies it into the dialog's Description.
            _dialog.InitialDescription = initialDescription;
            // The dialog gets its own list presenter on a throwaway view, tied to the main
            // presenter, whose grid rows it works against.
            DescriptionPresenter presenter = new DescriptionPresenter(new ListViewPresenter(new FakeView(), _mainPresenter), _dialog, itemId);
            presenter.Load();
            return presenter;
        }

        private string[] Stored()
        {
            // A fresh MaskList reads Mask.bin again, so this shows what was written, not what a
            // presenter holds in memory.
            return MaskList.Factory().Select(mask => mask.Description).ToArray();
        }

        [Fact]
        public void AddThenEditMask_StoresTrimmedDescription()
        {
            _main.ListType = ListTypes.Mask;
            // An empty id opens the dialog for a new entry.
            DescriptionPresenter add = Open(Guid.Empty, string.Empty);
            Assert.Equal("Mask", _dialog.ItemName);
            Assert.Equal(string.Empty, _dialog.Description);
            Assert.False(_dialog.SaveEnabled);
            AssertInfo(_dialog, "Description_InitialText", EncoreBasicColor.InfoText, EncoreBasicColor.Solstice);
            // Leading and trailing spaces are expected to be trimmed: "  Nasal " is stored as
            // "Nasal".
            _dialog.Description = "  Nasal ";
            Assert.True(add.Save());
            Assert.Equal(new[] { "Nasal" }, Stored());

            // The id of the only stored mask opens the dialog for editing that mask.
            DescriptionPresenter edit = Open(MaskList.Factory().Single().EquipmentGuid, "Nasal");
            Assert.Equal("Nasal", _dialog.Description);
            Assert.True(_dialog.SaveEnabled);
            _dialog.Description = "Nasal pillows";
            Assert.True(edit.Save());
            Assert.Equal(new[] { "Nasal pillows" }, Stored());
        }

        [Fact]
        public void Edit_OnlyActiveFlagChanged_IsSaved()
        {
            _main.ListType = ListTypes.Mask;
            DescriptionPresenter add = Open(Guid.Empty, string.Empty);
            _dialog.Description = "Nasal";
            add.Save();
            DescriptionPresenter edit = Open(MaskList.Factory().Single().EquipmentGuid, "Nasal");
            // Only the grid row's Active flag changes while the description stays "Nasal", and the
            // save is still expected to write the flag.
            _main.ListItems[0].Active = false;

            Assert.True(edit.Save());
            Assert.False(MaskList.Factory().Single().Active);
        }

        /// <summary>
        /// Runs for the three equipment lists the dialog edits; Device and Physician are not among
        /// them.
        /// </summary>
        [Theory]
        [InlineData(ListTypes.Accessory)]
        [InlineData(ListTypes.Humidifier)]
        [InlineData(ListTypes.Mask)]
        public void MessagesFollowListTypeAndOperation(ListTypes listType)
        {
            // The enum name builds both the resource keys and the store file; for example, Mask
            // gives "TitleForAdd_Mask" and Mask.bin.
            string name = listType.ToString();
            _main.ListType = listType;
            DescriptionPresenter add = Open(Guid.Empty, string.Empty);
            Assert.Equal(Res("TitleForAdd_" + name), _dialog.Title);
            add.DisplayCancelOpMessage();
            AssertError(_dialog, "AddItemCancelOp_" + name);
            add.DisplayExternalIdMessage();
            AssertError(_dialog, "SaveErrorListExternalID_" + name);
            add.DisplayDescriptionRequiredError();
            AssertError(_dialog, "DescriptionFieldRequired_Error");
            _dialog.Description = "Kit";
            Assert.True(add.Save());
            AssertSuccess(_dialog, "SaveDataSuccess_" + name);

            add = Open(Guid.Empty, string.Empty);
            // "Kit " trims to "Kit", which is already stored, so the add is expected to fail as a
            // duplicate.
            _dialog.Description = "Kit ";
            Assert.False(add.Save());
            AssertError(_dialog, "DuplicatesMessageCode_" + name);

            // "Kit" is the only entry, so row 0 holds its id.
            DescriptionPresenter edit = Open(_main.ListItems[0].DataID, "Kit");
            Assert.Equal(Res("TitleForEdit_" + name), _dialog.Title);
            edit.DisplayCancelOpMessage();
            AssertError(_dialog, "EditItemCancelOp_" + name);
            _dialog.Description = "Kit 2";
            Assert.True(edit.Save());
            AssertSuccess(_dialog, "EditDataSuccess_" + name);

            add = Open(Guid.Empty, string.Empty);
            File.Delete(name + ".bin");
            // The list's file is blocked after the dialog has opened, so only the write done by
            // the save fails.
            BlockStore(name + ".bin");
            _dialog.Description = "Kit 3";
            Assert.False(add.Save());
            Assert.False(add.SuccessfulOperation);
            AssertError(_dialog, "SaveDataErrorUnknown_" + name);
        }
    }

    public class PhysicianDialogTests : StoreTest
    {
        private readonly FakeView _view = new FakeView();

        [Fact]
        public void AddThenUpdatePhysician_WithSpecialtyAndCountryLists()
        {
            PhysicianAddEditPresenter presenter = new PhysicianAddEditPresenter(_view);
            presenter.GetSpecialtyList();
            presenter.GetCountryList();
            // The order is not the enum's: None is left out, and DME and Other come after the
            // other specialties.
            Assert.Equal(new[] { "Laryngologist", "Neurologist", "NurseNP", "NurseRN", "Pulmonologist", "SleepSpecialist", "DME", "Other" },
                _view.Specialties.Select(item => item.DataValue));
            Assert.Equal(Enum.GetNames(typeof(Country)), _view.Countries.Select(item => item.DataValue));

            // No PhysicianGuid is set, so AddPhysician gives the new physician one, which is
            // checked below as not empty.
            _view.PhysicianToSave = new PhysicianData { FirstName = "Ann", LastName = "Lee", Specialty = PhysicianSpecialty.DME };
            Assert.True(presenter.Save());
            Guid id = PhysicianList.Factory().Physicians.Single().Key;
            Assert.NotEqual(Guid.Empty, id);
            // The stored id makes this an update; the Single check below shows it replaced the
            // entry rather than adding one.
            _view.PhysicianToSave = new PhysicianData { PhysicianGuid = id, FirstName = "Ann", LastName = "Roe" };
            Assert.True(presenter.Save());
            Assert.True(presenter.SuccessfulOperation);

            // A second presenter is expected to show the updated last name, so the change reached
            // the store.
            new PhysicianAddEditPresenter(_view).GetPhysicianInfo(id);
            Assert.Equal("Roe", _view.Physician.LastName);
            Assert.Single(PhysicianList.Factory());
            presenter.DisplayCancelOpMessage();
            AssertError(_view, "AddPhysician_CancelOp");
        }

        [Fact]
        public void Save_StoreCannotBeWritten_ReturnsFalse()
        {
            BlockStore("Physician.bin");
            _view.PhysicianToSave = new PhysicianData { LastName = "Lee" };

            Assert.False(new PhysicianAddEditPresenter(_view).Save());
        }

        [Fact]
        public void SetDefaultCountry_FromSystemRegion()
        {
            new PhysicianAddEditPresenter(_view).SetDefaultCountry();

            // The default is expected to be the Country named by the machine region's three-letter
            // ISO name.
            Assert.Equal(RegionInfo.CurrentRegion.ThreeLetterISORegionName, _view.Country.ToString());
        }

        [Fact]
        public void IsAddressValid_OnlyWithKnownCountry()
        {
            PhysicianAddEditPresenter presenter = new PhysicianAddEditPresenter(_view);

            // GBR is a Country member and XYZ is not; a missing Country or a null address is
            // invalid too, as in IsValidAddress.
            Assert.True(presenter.IsAddressValid(new AddressData { Country = "GBR" }));
            Assert.False(presenter.IsAddressValid(new AddressData { Country = "XYZ" }));
            Assert.False(presenter.IsAddressValid(new AddressData()));
            Assert.False(presenter.IsAddressValid(null));
        }
    }
}
