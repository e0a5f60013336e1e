using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Encore.DataContainers;

namespace Obtedex.EncoreBasic.Infrastructure.Utilities
{
    /// <summary>
    /// The colours of the info area.
    /// </summary>
    public static class EncoreBasicColor
    {
        public static readonly Color InfoText = Color.Black;
        public static readonly Color Solstice = Color.FromArgb(255, 247, 214);
        public static readonly Color SuccessForeColor = Color.DarkGreen;
        public static readonly Color SuccessBackColor = Color.Honeydew;
        public static readonly Color ErrorForeColor = Color.DarkRed;
        public static readonly Color ErrorBackColor = Color.MistyRose;
        public static readonly Color TransparentColor = Color.Transparent;
    }

    /// <summary>
    /// One entry of a pick list: a numeric id and the text shown.
    /// </summary>
    public class GenericListItem
    {
        public GenericListItem(int dataId, string dataValue)
        {
            DataID = dataId;
            DataValue = dataValue;
        }

        public int DataID { get; private set; }
        public string DataValue { get; private set; }
    }

    /// <summary>
    /// Helpers shared by the presenters.
    /// </summary>
    public static class PresenterUtilities
    {
        /// <summary>
        /// One item per enum member: its number as id, its TypeConverter text as value.
        /// </summary>
        public static IList<GenericListItem> PopulateListFromEnum(Type enumType)
        {
            TypeConverter enumConverter = TypeDescriptor.GetConverter(enumType);
            return Enum.GetValues(enumType).Cast<object>()
                .Select(value => new GenericListItem(Convert.ToInt32(value), enumConverter.ConvertToString(value)))
                .ToList();
        }

        /// <summary>
        /// True when the address is given and its Country names a Country member.
        /// </summary>
        public static bool IsValidAddress(AddressData address)
        {
            return address != null && Enum.GetNames(typeof(Country)).Contains(address.Country);
        }
    }

    /// <summary>
    /// Helpers shared by the views.
    /// </summary>
    public static class ViewUtilities
    {
        public static IList<GenericListItem> PopulateListFromEnum(Type enumType)
        {
            return PresenterUtilities.PopulateListFromEnum(enumType);
        }
    }
}
