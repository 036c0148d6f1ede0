/*
 * Wraps a content field that arrives in raw and rendered forms. It offers readers for either form
 * that tolerate a null object and hand trimming and conversion to StringUtil.
 */
using System;

using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Models.Common
{
	public class ItemContent
	{
		public string raw { get; set; }

		public string rendered { get; set; }

		public bool @protected { get; set; }

		public int block_version { get; set; }

		/// <summary>
		/// Starts both forms as empty strings, so readers of a freshly built instance get text
		/// rather than null.
		/// </summary>
		public ItemContent()
		{
			this.raw = string.Empty;
			this.rendered = string.Empty;
		}

		/// <summary>
		/// Puts the same text in both forms, unprotected and at block version 0.
		/// </summary>
		public static ItemContent BuildSampleContent(string content)
		{
			return new ItemContent()
									{
										raw = content,
										rendered = content,
										@protected = false,
										block_version = 0
									};
		}

		/// <summary>
		/// A null content object returns defaultValue as given, skipping the conversion and length
		/// options. Otherwise every option passes through to StringUtil.ValueOrDefault on raw.
		/// RenderedValueOrDefault does the same with rendered.
		/// </summary>
		public static string RawValueOrDefault(ItemContent content,
											   string defaultValue = "", 
											   StringUtil.StringCaseConversion conversion = StringUtil.StringCaseConversion.None, 
											   int maxLength = 0, 
											   bool stripFormatting = false, 
											   bool stripHTML = false)
		{
			String retVal;

			if (content == null)
				retVal = defaultValue;
			else
				retVal = StringUtil.ValueOrDefault(content.raw, defaultValue, conversion, maxLength, stripFormatting, stripHTML);

			return retVal;
		}

		public static string RenderedValueOrDefault(ItemContent content,
													string defaultValue = "",
													StringUtil.StringCaseConversion conversion = StringUtil.StringCaseConversion.None,
													int maxLength = 0,
													bool stripFormatting = false,
													bool stripHTML = false)
		{
			String retVal;

			if (content == null)
				retVal = defaultValue;
			else
				retVal = StringUtil.ValueOrDefault(content.rendered, defaultValue, conversion, maxLength, stripFormatting, stripHTML);

			return retVal;
		}
	}
}
