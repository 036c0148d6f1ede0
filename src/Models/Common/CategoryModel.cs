/*
 * Turns device database category rows of three kinds into one category shape and arranges them
 * into a tree for pickers and lists. The ToFlatList overloads map rows one to one. The
 * database-typed ToHierarchicalList overloads feed that flat list into the CategoryModel version,
 * which splits roots from children and hangs children on their parents by recursion. The display
 * strings indent or prefix names by displayDepth, and IsSelected drives the list colors.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;

using DB = Jetty_Mobile.DeviceDB.DBEntities;

using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.Common
{
	public class CategoryModel : BaseModel
	{
		#region Constants and Statics

		public const int NoneCategoryID = -1;
		public const int NoCategoryID = 0;

		/// <summary>
		/// One shared instance, with id NoCategoryID (0). When addNone is set it is inserted at the
		/// head of every child list, so all those parents reference the same object.
		/// </summary>
		public static CategoryModel NoneCategory = new CategoryModel(NoCategoryID, "None");

		/// <summary>
		/// Maps each row in input order with the matching constructor; an empty input yields an
		/// empty list.
		/// </summary>
		public static List<CategoryModel> ToFlatList(IEnumerable<DB.TalkingPointCategory> list)
		{
			List<CategoryModel> retVal = new List<CategoryModel>();

			foreach (var item in list)
			{
				retVal.Add(new CategoryModel(item));
			}

			return retVal;
		}

		public static List<CategoryModel> ToFlatList(IEnumerable<DB.InquiryCategory> list)
		{
			List<CategoryModel> retVal = new List<CategoryModel>();

			foreach (var item in list)
			{
				retVal.Add(new CategoryModel(item));
			}

			return retVal;
		}

		public static List<CategoryModel> ToFlatList(IEnumerable<DB.PostCategory> list)
		{
			List<CategoryModel> retVal = new List<CategoryModel>();

			foreach (var item in list)
			{
				retVal.Add(new CategoryModel(item));
			}

			return retVal;
		}

		public static List<CategoryModel> ToHierarchicalList(IEnumerable<DB.TalkingPointCategory> items, bool addNone = false)
		{
			var categories = CategoryModel.ToFlatList(items);
			return CategoryModel.ToHierarchicalList(categories, addNone);
		}

		public static List<CategoryModel> ToHierarchicalList(IEnumerable<DB.InquiryCategory> items, bool addNone = false)
		{
			var categories = CategoryModel.ToFlatList(items);
			return CategoryModel.ToHierarchicalList(categories, addNone);
		}

		public static List<CategoryModel> ToHierarchicalList(IEnumerable<DB.PostCategory> items, bool addNone = false)
		{
			var categories = CategoryModel.ToFlatList(items);
			return CategoryModel.ToHierarchicalList(categories, addNone);
		}

		/// <summary>
		/// Roots are the items with parent 0, sorted by name. Every other item goes into one
		/// name-sorted pool that CollectChildCategories searches by parent id. Only roots are
		/// returned, so a child whose parent id matches no category reachable from a root appears
		/// nowhere. For example, A(id 1, parent 0), B(id 2, parent 1) and C(id 3, parent 9) return
		/// [A] with A.ChildCategories = [B], and C is dropped.
		/// </summary>
		public static List<CategoryModel> ToHierarchicalList(IEnumerable<CategoryModel> items, bool addNone = false)
		{
			// Sort the list by names so we can easily build out heirarchy...
			List<CategoryModel> rootList = new List<CategoryModel>(
												items
													.Where(i => i.parent == 0)
													.OrderBy(o => o.name));

			List<CategoryModel> childrenList = new List<CategoryModel>(
													items
														.Where(i => i.parent != 0)
														.OrderBy(o => o.name));

			foreach (CategoryModel rootCategory in rootList)
			{
				CollectChildCategories(childrenList, rootCategory, addNone);
			}

			return rootList;
		}

		/// <summary>
		/// Finds the direct children of parentCategory in the pool and recurses into each before
		/// adding it. ChildCategories stays null on leaves rather than empty. With addNone the None
		/// entry comes first, so a parent with children X and Y gets [None, X, Y], and children
		/// keep the pool's name order.
		/// </summary>
		private static void CollectChildCategories(IEnumerable<CategoryModel> list, CategoryModel parentCategory, bool addNone)
		{
			// Recursive, to include grandchildren, etc.

			// Collect all the children from the overall list
			var childrenList = new List<CategoryModel>(list.Where(i => i.parent == parentCategory.id));
			var numberOfChildren = childrenList.Count;

			if (numberOfChildren > 0)
			{
				parentCategory.ChildCategories = new List<CategoryModel>();

				if (addNone)
					parentCategory.ChildCategories.Add(NoneCategory);

				foreach (CategoryModel childCategory in childrenList)
                {
					CollectChildCategories(list, childCategory, addNone);

					// Add the child category
					parentCategory.ChildCategories.Add(childCategory);
				}
			}
		}
		#endregion

		#region Model Properties
		public int count { get; set; }

		public string description { get; set; }

		public string link { get; set; }

		public string name { get; set; }

		/// <summary>
		/// Indents by four spaces per level beyond the first, then adds that level's bullet from
		/// StringUtil. Depths 0 and 1 get no indent, while depth 3 gets eight spaces before the
		/// bullet. The name goes through ValueOrDefault with n/a as its fallback.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string paddedName { 
			get
			{
				string tabWidth = "    ";
				string bullet = StringUtil.BulletForLevel(this.displayDepth);
				string namePadded = StringUtil.ValueOrDefault(this.name, conversion: StringUtil.StringCaseConversion.None, defaultValue: "n/a");

				return $"{string.Concat(Enumerable.Repeat(tabWidth, Math.Max(0, this.displayDepth - 1)))}{bullet} {namePadded}";
			}
		}

		/// <summary>
		/// Prefixes one dash per depth level on Android only, so depth 2 gives "-- Name" there and
		/// plain "Name" elsewhere.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string dashPaddedName
		{
			get
			{
				string dashPadded = string.Concat(Enumerable.Repeat("-", this.displayDepth));
				string namePadded = StringUtil.ValueOrDefault(this.name, conversion: StringUtil.StringCaseConversion.None, defaultValue: "n/a");
				return (App.IsAndroidDevice) ? $"{dashPadded} {namePadded}" : $"{namePadded}";
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string DisplayName
		{
			get
			{
				return StringUtil.ValueOrDefault(this.name, conversion: StringUtil.StringCaseConversion.None, defaultValue: "n/a");
			}
		}

		public string slug { get; set; }

		public string taxonomy { get; set; }

		public int parent { get; set; }

		#endregion
		#region Custom Properties (not returned from WebService)

		/// <summary>
		/// Among the entity constructors, only the TalkingPointCategory one fills this and
		/// sortIndex; the others leave them 0.
		/// </summary>
		public int displayDepth { get; set; }
		public int sortIndex { get; set; }

		#endregion

		#region Properties

		[JsonIgnore]
		public Color ListItemBackgroundColor { get => (this.IsSelected) ? AppColors.AppHighlightBackground : AppColors.AppBackground; }

		[JsonIgnore]
		public Color ListItemTextColor { get => (this.IsSelected) ? AppColors.AppText : AppColors.AppText; }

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

		[JsonIgnore]
		public List<CategoryModel> ChildCategories { get; set; }
		#endregion

		public CategoryModel()
		{
		}

		public CategoryModel(int id, string name, int childCount = 0, int parentID = 0)
		{
			this.id = id;
			this.name = name;
			this.count = childCount;
			this.parent = parentID;
		}

		public CategoryModel(DB.InquiryCategory dbEntity)
			: this()
		{
			this.id = dbEntity.CategoryID;
			this.name = dbEntity.CategoryName;
			this.count = dbEntity.ChildCount;
			this.parent = dbEntity.parent;
		}

		public CategoryModel(DB.PostCategory dbEntity)
			: this()
		{
			this.id = dbEntity.CategoryID;
			this.name = dbEntity.CategoryName;
			this.count = dbEntity.ChildCount;
			this.parent = dbEntity.parent;
		}

		public CategoryModel(DB.TalkingPointCategory dbEntity)
			: this()
		{
			this.id = dbEntity.CategoryID;
			this.name = dbEntity.CategoryName;
			this.count = dbEntity.ChildCount;
			this.parent = dbEntity.Parent;
			this.displayDepth = dbEntity.DisplayDepth;
			this.sortIndex = dbEntity.SortIndex;
		}
	}
}
