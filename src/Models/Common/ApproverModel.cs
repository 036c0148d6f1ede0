/*
 * Holds one external approver, built either from deserialized data or from a device database row.
 * It adds a selection flag that list rows bind to for their colors.
 */
using System.Text.Json.Serialization;
using Microsoft.Maui.Graphics;

using DB = Jetty_Mobile.DeviceDB.DBEntities;

using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Models.Common
{
	public class ApproverModel: BaseModel
    {
        public string name { get; set; }

		public bool archived { get; set; }

		#region "Properties Not Returned from WebService"

		[JsonIgnore]
		public Color ListItemBackgroundColor { get => (IsSelected) ? AppColors.AppHighlightBackground : AppColors.AppBackground; }

		[JsonIgnore]
		public Color ListItemTextColor { get => (IsSelected) ? AppColors.AppText : AppColors.AppText; }

		/// <summary>
		/// Backing field for IsSelected. Setting the property also raises change notices for both
		/// color getters, which are computed and have no setter that could raise their own.
		/// </summary>
		private bool _isSelected = false;
		[JsonIgnore]
		public bool IsSelected
        {
            get => _isSelected;
			set
            {
				SetValue(ref _isSelected, value);
				OnPropertyChanged(nameof(ListItemBackgroundColor));
				OnPropertyChanged(nameof(ListItemTextColor));
			}
		}
        #endregion

        public ApproverModel()
		{
		}

		public ApproverModel(DB.ExternalApprover dbEntity)
			: this()
		{
			this.id		 = dbEntity.ID;
			this.name	 = dbEntity.Name;
			this.archived = dbEntity.Archived;
		}
	}
}
