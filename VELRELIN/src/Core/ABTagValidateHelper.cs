/*
 * Validates operand text against a program's tag database and resolves it to a normalized device
 * address and a matching tag node. It also maintains tag IDs, used counts, names and child
 * ordering in that tree. ValidateABNativeTag splits off the project part and the optional
 * "Program:" scope and breaks the rest into attributes. ValidateABNativeTagByScope then walks
 * those attributes level by level through ValidateABNativeTagForFilter, which recurses via
 * ValidateABNativeSubTags and ValidateABNativeTagWithDimension. Along the way it adds
 * array-element and bit nodes to the tree it walks and records the matched tag in
 * TCEManager.Instance. Tag IDs move between UnUsedTagIDDict and UsedTagIDDict of the shared
 * ABTagInformation.
 */
using Common.Defines;
using Data.Core;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VELRELIN.ICore.Data;
using static System.String;

namespace VELRELIN.Core
{
	public class ABTagValidateHelper
	{
		/// <summary>
		/// Maps a base data type to a setting class (BOOL to BIT; INT, DINT, SINT and SINT(STRING)
		/// to WORD; REAL to FLOAT) and asks CheckDeviceSettingIsSupported whether the filter
		/// accepts it. The match is exact, so a type still carrying a dimension such as "INT[10]",
		/// or any unlisted type, returns false.
		/// </summary>
		public static bool CheckDataTypeIsSupported(string dataTypeNotContainDim, string deviceFilter, bool ignoreBitForWord = false)
		{
			bool isSupported = false;

			switch (dataTypeNotContainDim)
			{
				case "BOOL":
					isSupported = CheckDeviceSettingIsSupported(TagDeviceSettingType.BIT, deviceFilter, ignoreBitForWord);
					break;
				case "INT":
				case "DINT":
				case "SINT":
				case "SINT(STRING)":
					isSupported = CheckDeviceSettingIsSupported(TagDeviceSettingType.WORD, deviceFilter, ignoreBitForWord);
					break;
				case "REAL":
					isSupported = CheckDeviceSettingIsSupported(TagDeviceSettingType.FLOAT, deviceFilter, ignoreBitForWord);
					break;
			}

			return isSupported;
		}

		/// <summary>
		/// BIT_* filters accept BIT, and also WORD unless ignoreBitForWord is set. WORD_* filters
		/// accept WORD and FLOAT, "ALL" accepts every class, and any other filter string accepts
		/// none.
		/// </summary>
		private static bool CheckDeviceSettingIsSupported(TagDeviceSettingType settingType, string deviceFilter, bool ignoreBitForWord = false)
		{
			bool isSupported = false;

			switch (deviceFilter)
			{
				case "BIT_R":
				case "BIT_R_RW":
				case "BIT_RW":
					if (settingType == TagDeviceSettingType.BIT || (!ignoreBitForWord && settingType == TagDeviceSettingType.WORD))
						isSupported = true;
					break;
				case "WORD_R":
				case "WORD_R_RW":
				case "WORD_RW":
					if (settingType == TagDeviceSettingType.FLOAT || settingType == TagDeviceSettingType.WORD) //real can be used as a word or dword,but bit is not supported
						isSupported = true;
					break;
				case "ALL":
					isSupported = true;
					break;
				default: break;
			}

			return isSupported;
		}

		/// <summary>
		/// Returns true and fills deviceAddress and tagName only when the operand's project part
		/// matches the document and the rest resolves to a tag the filter accepts. Any exception is
		/// logged and yields false with the empty defaults set below.
		/// </summary>
		public static bool ValidateABNativeTag(Document doc, string operantText, out string deviceAddress, out UserTagName tagName, string deviceTypeFilter)
		{
			bool isValidTag = false;
			deviceAddress = String.Empty;
			tagName = null;

			try
			{
				// The project name is the text between the last space and the first colon of
				// PrgFileName, and the path is everything after that colon; e.g. "x Proj1:dir"
				// gives "Proj1" and "dir".
				int startIndex = doc.PrgFileName.LastIndexOf(" ");
				int finalIndex = doc.PrgFileName.IndexOf(":");
				string projectName = doc.PrgFileName.Substring(startIndex + 1, finalIndex - startIndex - 1);//get actual program name
				string projectPath = doc.PrgFileName.Substring(finalIndex + 1, doc.PrgFileName.Length - finalIndex - 1);

				string[] address = operantText.Split(":".ToCharArray()[0]);
				if (address != null && doc.ABTagInformation != null)
				{
					// The operand's first colon-separated part must equal the project name or path
					// exactly, with case counted.
					if (String.Equals(projectName, address[0]) || String.Equals(projectPath, address[0]))
					{
						ABTagInformation abTagInformation = doc.ABTagInformation;
						// Everything after the first colon is the tag text, e.g.
						// "Proj1:Program:Main.Tank" gives "Program:Main.Tank".
						var actualTag = operantText.Substring(address[0].Length + 1).Trim();
						StringBuilder validTag = new StringBuilder();
						List<string> tagAttributes = new List<string>();
						string scope = String.Empty;
						string actualTagType = String.Empty;
						// MDT detection runs on the full tag text before any scope is stripped,
						// and the data type it finds steers bit splitting in GetAttributesOfTag.
						var isMDTType = IsMDTType(abTagInformation, actualTag, ref actualTagType);
						// The prefix check ignores case, so "program:Main.Tank" also takes the
						// program path.
						if (actualTag.ToUpperInvariant().StartsWith("Program:".ToUpperInvariant()))
							ValidateABNativeTagWithProgram(abTagInformation, ref scope, actualTag, ref validTag, ref tagAttributes, deviceTypeFilter, actualTagType, isMDTType);
						else
						{
							tagAttributes = GetAttributesOfTag(isMDTType, actualTag, deviceTypeFilter, actualTagType);
							// Tags without the prefix are looked up in the "Controller" entry of
							// ProgramDict.
							scope = "Controller";
						}

						// An unmatched program name leaves scope empty, so validation is skipped
						// and the result stays false.
						if (!IsNullOrEmpty(scope))
						{
							if (tagAttributes.Count > 0)
								isValidTag = ValidateABNativeTagByScope(doc, abTagInformation, scope, tagAttributes, validTag, deviceTypeFilter, out tagName, true, isMDTType);
						}

						if (isValidTag)
							deviceAddress = address[0] + ":" + validTag.ToString();
					}
				}
			}
			catch (Exception e)
			{
				ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(e.Message, e.StackTrace), e);
			}

			return isValidTag;
		}

		/// <summary>
		/// Scans every program's tag list for the first tag whose name occurs anywhere inside
		/// actualTag, as a case-sensitive substring rather than an exact match. The first such tag
		/// flagged MDT ends the search and its DataType comes back through tagType; tagType is left
		/// untouched when nothing qualifies.
		/// </summary>
		private static bool IsMDTType(ABTagInformation abTagInformation, string actualTag, ref string tagType)
		{
			bool isMDT = false;

			for (int index = 0; index < abTagInformation.ProgramDict.Keys.Count; index++)
			{
				UserTagName mdtTag = abTagInformation.ProgramDict.ElementAt(index).Value.TagNameList.FirstOrDefault(tag => actualTag.Contains(tag.TagName));
				if (mdtTag != null && mdtTag.IsMDTType)
				{
					isMDT = true;
					tagType = mdtTag.DataType;
					break;
				}
			}

			return isMDT;
		}

		/// <summary>
		/// Non-MDT tags are split on every '.', e.g. "Tank.Level.3" gives ["Tank","Level","3"]. MDT
		/// tags keep their path whole, and a program tag first gives up its leading segment as the
		/// program name. Under a BIT_* or "ALL" filter, a numeric last segment on a non-BOOL type
		/// becomes a separate bit entry, so program tag "Main.Dev.Sub.5" gives
		/// ["Main","Dev.Sub","5"].
		/// </summary>
		private static List<string> GetAttributesOfTag(bool isMDTType, string tagName, string deviceFilter, string tagType, bool isProgramTag = false)
		{
			List<string> tagAttributes = new List<string>();
			if (isMDTType)
			{
				string develoveyPlusAddress = tagName;
				if (isProgramTag)
				{
					var rootTag = tagName.Split(".".ToCharArray()[0]).FirstOrDefault();
					tagAttributes.Add(rootTag);
					develoveyPlusAddress = tagName.Substring(rootTag.Length + 1);
				}

				//check if bit need to be seprated
				int bitValue = 0;
				var lastTag = develoveyPlusAddress.Split(".".ToCharArray()[0]).LastOrDefault();
				if (deviceFilter == "BIT_R" || deviceFilter == "BIT_R_RW" ||
					deviceFilter == "BIT_RW" || deviceFilter == "ALL")
				{
					if (Int32.TryParse(lastTag, out bitValue) && tagType != "BOOL")
					{
						// Cuts the numeric last segment and its dot off the end.
						tagAttributes.Add(develoveyPlusAddress.Substring(0, develoveyPlusAddress.Length - lastTag.Length - 1));
						tagAttributes.Add(lastTag);
					}
					else
						tagAttributes.Add(develoveyPlusAddress);//no bit needs to ne seprated
				}
				else
					tagAttributes.Add(develoveyPlusAddress);//no bit needs to ne seprated
			}
			else
				tagAttributes = tagName.Split(".".ToCharArray()[0]).ToList();

			return tagAttributes;
		}

		/// <summary>
		/// Strips "Program:" and treats the first attribute as the program name. Fewer than two
		/// attributes, or no case-insensitive match among the ProgramDict keys, leaves scope empty.
		/// On a match the key's own spelling goes into validTag and the program entry is removed,
		/// so later matching starts at the tag itself.
		/// </summary>
		private static void ValidateABNativeTagWithProgram(ABTagInformation abTagInformation, ref string scope, string actualTag, ref StringBuilder validTag, ref List<string> tagAttributes, string deviceFilter, string tagType, bool isMDTType)
		{
			actualTag = actualTag.Substring("Program:".Length);
			tagAttributes = GetAttributesOfTag(isMDTType, actualTag, deviceFilter, tagType, true);

			if (tagAttributes.Count > 1)
			{
				foreach (string program in abTagInformation.ProgramDict.Keys)
				{
					if (String.Equals(program.ToUpperInvariant(), tagAttributes[0].ToUpperInvariant()))
					{
						validTag.Append("Program:");
						validTag.Append(program + ".");

						scope = program;

						tagAttributes.RemoveAt(0);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Looks up the scope's tag list, where an unknown scope throws and is logged as a failure.
		/// A numeric last attribute means a bit reference; otherwise the filter is narrowed to one
		/// representative per group ("ALL", "WORD_R_RW" for filters accepting FLOAT, else
		/// "BIT_R_RW") before attributes are walked from index 0. The helper is disposed on both
		/// the normal and the exception path.
		/// </summary>
		public static bool ValidateABNativeTagByScope(Document doc, ABTagInformation abTagInformation, string scope, List<string> tagAttributes, StringBuilder validTag, string deviceTypeFilter, out UserTagName tagName, bool incrementID = true, bool isMDTType = false)
		{
			bool isValidTag = false;
			tagName = null;
			ABTagCommonHelper abTagCommonHelper = new ABTagCommonHelper(abTagInformation);

			try
			{
				UserTagName validUserTagName = null;
				int bitNumber = 0;
				List<UserTagName> tagNameList = abTagInformation.ProgramDict[scope].TagNameList;

				// E.g. ["Counter","3"] takes the bit path, while ["Tank","Level"] does not.
				if (Int32.TryParse(tagAttributes[tagAttributes.Count - 1], out bitNumber))
				{
					isValidTag = ValidateABNativeTagWithBit(abTagCommonHelper, tagNameList, scope, tagAttributes, validTag, deviceTypeFilter, bitNumber, out validUserTagName, isMDTType);
				}
				else
				{
					if (string.Equals(deviceTypeFilter, "ALL"))
					{
						isValidTag = ValidateABNativeTagForFilter(abTagCommonHelper, scope, tagNameList, tagAttributes, ref validUserTagName, 0, "ALL", isMDTType);
					}
					else if (CheckDeviceSettingIsSupported(TagDeviceSettingType.FLOAT, deviceTypeFilter))
					{
						isValidTag = ValidateABNativeTagForFilter(abTagCommonHelper, scope, tagNameList, tagAttributes, ref validUserTagName, 0, "WORD_R_RW", isMDTType);
					}
					else
					{
						isValidTag = ValidateABNativeTagForFilter(abTagCommonHelper, scope, tagNameList, tagAttributes, ref validUserTagName, 0, "BIT_R_RW", isMDTType);
					}
					// validUserTagName holds the deepest matched node, whose name already includes
					// its parents, e.g. "Tank.Level".
					if (isValidTag)
						validTag.Append(validUserTagName.TagName);
				}

				// A tag still carrying ID -1 receives one here, from the recycled pool first, and
				// is stamped with this scope.
				if (incrementID && isValidTag && validUserTagName.ID == -1)
					IncrementTagID(validUserTagName, abTagInformation, scope, true);

				tagName = validUserTagName;

				abTagCommonHelper.Dispose();
			}
			catch (Exception e)
			{
				if (abTagCommonHelper != null)
					abTagCommonHelper.Dispose();

				ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(e.Message, e.StackTrace), e);
			}

			return isValidTag;
		}

		/// <summary>
		/// Only BIT_* or "ALL" filters proceed. The bit number is removed, the remaining path must
		/// resolve as a word-type tag, and the number is range-checked against that tag's DataType.
		/// On success "Name.bit" is appended and a BOOL child of that name is added once, after
		/// which the children are re-sorted by name. E.g. INT "Counter" with bit 3 gains child
		/// "Counter.3" one level deeper.
		/// </summary>
		private static bool ValidateABNativeTagWithBit(ABTagCommonHelper abTagCommonHelper, List<UserTagName> tagNameList, string scope, List<string> tagAttributes, StringBuilder validTag, string deviceTypeFilter, int bitNumber, out UserTagName userTagName, bool isMDTType = false)
		{
			bool isValidTag = false;
			userTagName = null;

			if (CheckDeviceSettingIsSupported(TagDeviceSettingType.BIT, deviceTypeFilter))
			{
				// This changes the caller's list.
				tagAttributes.RemoveAt(tagAttributes.Count - 1);
				isValidTag = ValidateABNativeTagForFilter(abTagCommonHelper, scope, tagNameList, tagAttributes, ref userTagName, 0, "WORD_R_RW", isMDTType);

				if (isValidTag && userTagName != null)
					isValidTag = ValidateBitNumber(bitNumber, userTagName);
			}
			else
				isValidTag = false;

			if (isValidTag)
			{
				validTag.Append(userTagName.TagName);
				validTag.Append(".");
				validTag.Append(bitNumber.ToString());

				string bitTag = userTagName.TagName + "." + bitNumber.ToString();
				if (userTagName.ChildTagNameList == null)
					userTagName.ChildTagNameList = new List<UserTagName>();

				if (userTagName.ChildTagNameList != null &&
					!userTagName.ChildTagNameList.Any(utn => string.Equals(utn.TagName, bitTag)))
				{
					UserTagName newTagName = new UserTagName(userTagName, bitTag, "BOOL", false);
					newTagName.Level = userTagName.Level + 1;
					userTagName.ChildTagNameList.Add(newTagName);
					userTagName.ChildTagNameList = userTagName.ChildTagNameList.OrderBy(u => u.TagName).ToList();
				}
			}

			return isValidTag;
		}

		/// <summary>
		/// Prefers the first key of UnUsedTagIDDict in its enumeration order, removing it from the
		/// pool, and otherwise uses NextTagNameID. It then records utn under that ID in
		/// UsedTagIDDict, replacing any node already stored there. Passing setScope false keeps the
		/// node's current Scope.
		/// </summary>
		public static void IncrementTagID(UserTagName utn, ABTagInformation abTagInformation, string scope, bool setScope = true)
		{
			if (abTagInformation.UnUsedTagIDDict != null && abTagInformation.UnUsedTagIDDict.Count > 0)
			{
				utn.ID = abTagInformation.UnUsedTagIDDict.ElementAt(0).Key;
				abTagInformation.UnUsedTagIDDict.Remove(utn.ID);
			}
			else
				utn.ID = abTagInformation.NextTagNameID;

			if (setScope)
				utn.Scope = scope;

			if (abTagInformation.UsedTagIDDict == null)
				abTagInformation.UsedTagIDDict = new Dictionary<int, UserTagName>();

			if (abTagInformation.UsedTagIDDict.ContainsKey(utn.ID))
				abTagInformation.UsedTagIDDict[utn.ID] = utn;
			else
				abTagInformation.UsedTagIDDict.Add(utn.ID, utn);
		}

		/// <summary>
		/// Returns an ID to the recycle pool only when it is not -1 and is at most 65535. A larger
		/// ID is dropped from UsedTagIDDict and never reused, and an ID already in the pool is not
		/// added twice.
		/// </summary>
		public static void AddUnUsedID(ABTagInformation abTagInformation, int id)
		{
			if (id != -1 && id <= 65535)
			{
				if (abTagInformation.UnUsedTagIDDict == null)
					abTagInformation.UnUsedTagIDDict = new Dictionary<int, int>();

				if (!abTagInformation.UnUsedTagIDDict.ContainsKey(id))
					abTagInformation.UnUsedTagIDDict.Add(id, id);
			}

			if (abTagInformation.UsedTagIDDict != null && abTagInformation.UsedTagIDDict.ContainsKey(id))
				abTagInformation.UsedTagIDDict.Remove(id);
		}

		/// <summary>
		/// Moves a tag whose ID exceeds 65535 onto a recycled ID, but only when the pool is
		/// non-empty; its scope is kept. oldId is captured first because IncrementTagID overwrites
		/// utn.ID, and the old entry is then removed. With an empty pool the tag keeps its large
		/// ID.
		/// </summary>
		public static void ResetOutOfRangeTag(ABTagInformation abTagInformation, UserTagName utn)
		{
			if (utn.ID > 65535 &&
				abTagInformation.UnUsedTagIDDict != null &&
				abTagInformation.UnUsedTagIDDict.Count > 0)
			{
				int oldId = utn.ID;
				IncrementTagID(utn, abTagInformation, String.Empty, false);

				if (abTagInformation.UsedTagIDDict.ContainsKey(oldId))
					abTagInformation.UsedTagIDDict.Remove(oldId);
			}
		}

		/// <summary>
		/// Allowed bit indexes by exact DataType are INT 0-15, DINT 0-31, SINT 0-7 and SINT(STRING)
		/// 0-15. Any other type, including BOOL, REAL or a dimensioned type, rejects every bit.
		/// </summary>
		private static bool ValidateBitNumber(int value, UserTagName utn)
		{
			bool isValid = false;

			switch (utn.DataType)
			{
				case "INT":
					if (value <= 15 && value >= 0)
						isValid = true;
					break;
				case "DINT":
					if (value <= 31 && value >= 0)
						isValid = true;
					break;
				case "SINT":
					if (value <= 7 && value >= 0)
						isValid = true;
					break;
				case "SINT(STRING)":
					if (value <= 15 && value >= 0)
						isValid = true;
					break;
				default: break;
			}

			return isValid;
		}

		/// <summary>
		/// Matches tagAttributes[validateIndex] against tagNameList, ignoring case and using only
		/// the first match. On a match it recurses deeper through ValidateABNativeSubTags or
		/// ValidateABNativeTagWithDimension. validTag is passed by ref all the way down, so after a
		/// successful level it holds the deepest matched node.
		/// </summary>
		private static bool ValidateABNativeTagForFilter(ABTagCommonHelper abTagCommonHelper, string scope, List<UserTagName> tagNameList, List<string> tagAttributes, ref UserTagName validTag, int validateIndex, string deviceTypeFilter, bool isMDTType = false)
		{
			bool isValidTag = false;
			string dimensionStr = string.Empty;
			string attributeString = tagAttributes[validateIndex];

			// For non-MDT tags a trailing index is split off the last segment, e.g.
			// "Tank.Arr[2,3]" becomes name "Tank.Arr" and dimension "[2,3]". A '[' followed later
			// by a '.' stays in the name.
			if (!isMDTType && attributeString.Contains("[") && attributeString.LastIndexOf(".") < attributeString.LastIndexOf("["))
			{
				var index = attributeString.LastIndexOf("[");
				dimensionStr = attributeString.Substring(index);
				attributeString = attributeString.Substring(0, index);
			}

			// if TagName is processed(Dimension Removed), validating dimension will have empty input so
			// put check for null and empty
			if (IsNullOrEmpty(dimensionStr) || ABTagCommonHelper.ValidateDimensions(dimensionStr))
			{
				// tagname has to have a valid prefix and followed by allowed names
				// first tag should start with valid chars, but sub tags begin with numbers
				// and end with valid characters
				if (ABTagCommonHelper.ValidateTagName(attributeString, validateIndex != 0, isMDTType))
				{
					foreach (UserTagName utn in tagNameList)
					{
						if (string.Equals(utn.TagName.ToUpperInvariant(), attributeString.ToUpperInvariant()))
						{
							// ValidateABDimension also rewrites dimensionStr into normalized form.
							// A dimension on an unbounded type, or one out of range, fails here
							// and leaves isValidTag false.
							if (!IsNullOrEmpty(dimensionStr) && ValidateABDimension(utn.DataType, ref dimensionStr))
							{
								isValidTag = ValidateABNativeTagWithDimension(abTagCommonHelper, scope, utn, dimensionStr, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
							}
							else if (IsNullOrEmpty(dimensionStr))
							{
								validTag = utn; //this is important do not remove, as we include custom dimension
								isValidTag = ValidateABNativeSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
							}

							// A failure does not fall through to other entries in the list.
							if (!isValidTag)
								break;

							// MDR: get the datatype of the tag for supported device and set the current tag info variable
							// as we are not sure about device selection filter at user code validation step
							// It will be verified in device selection set up while checking datatype of selected tag
							if (validTag.ParentTag != null)
							{
								if (!validTag.ParentTag.DataType.Contains("["))
								{
									TCEManager.Instance.CurrentDataTypeOfDevice = validTag.DataType;
								}
								else
								{
									TCEManager.Instance.CurrentDataTypeOfDevice = validTag.ParentTag.DataType;
								}

								TCEManager.Instance.CurrentValidTagNameOfDevice = new UserTagName(validTag.ParentTag, validTag.TagName, validTag.DataType, false);

								// added later during #11368 toshow this tag in proper indentation
								TCEManager.Instance.CurrentValidTagNameOfDevice.Level = validTag.ParentTag.Level + 1;
							}
							else
							{
								TCEManager.Instance.CurrentDataTypeOfDevice = validTag.DataType;
								TCEManager.Instance.CurrentValidTagNameOfDevice = new UserTagName(validTag);
							}

							// At XMLCommonUtility Poupulate device list step scope was added to Clicked node to identify program scope tags
							TCEManager.Instance.CurrentValidTagNameOfDevice.Scope = validTag.Scope;

							break;
						}
					}
				}
			}

			return isValidTag;
		}

		/// <summary>
		/// At the last attribute the match succeeds only if the exact DataType is supported with
		/// ignoreBitForWord true. So a word tag without a bit number fails a BIT filter, and an
		/// unindexed array type fails under every filter. Otherwise children are expanded and the
		/// next attribute is prefixed with this node's full name to match child naming. Matching
		/// then recurses into the children, and a node with no children fails. isMDTType is not
		/// passed on, so deeper levels run with its default false.
		/// </summary>
		private static bool ValidateABNativeSubTags(ABTagCommonHelper abTagCommonHelper, string scope, List<string> tagAttributes, ref UserTagName validTag, int validateIndex, string deviceTypeFilter)
		{
			bool isValidTag = false;

			if (validateIndex == tagAttributes.Count - 1)//if all tag names are fully matched(same in size), no sub values get tested
			{
				if (CheckDataTypeIsSupported(validTag.DataType, deviceTypeFilter, true))//only if this condition passes(because of bit) tag will be validated as valid tag
				{
					isValidTag = true;
				}
			}
			else
			{
				ExpandAllSubTagNames(validTag, abTagCommonHelper, scope);
				if (validTag.ChildTagNameList != null && validTag.ChildTagNameList.Count > 0)
				{
					//original attribute[validateIndex] will be replaced to 'TagName.attribute[validateIndex]' format to verify subtags
					tagAttributes[validateIndex + 1] = validTag.TagName + "." + tagAttributes[validateIndex + 1];
					isValidTag = ValidateABNativeTagForFilter(abTagCommonHelper, scope, validTag.ChildTagNameList, tagAttributes, ref validTag, validateIndex + 1, deviceTypeFilter);
				}
			}
			return isValidTag;
		}

		/// <summary>
		/// Resolves "Arr" with "[3]" to element node "Arr[3]", typed as the declared type without
		/// bounds ("INT[10]" gives "INT"). An existing element child is reused. Otherwise a new one
		/// is built one level deeper and given its expansion setting by the helper. It is attached
		/// to utn only if the rest of the path validates, so a failed lookup leaves no stray node.
		/// </summary>
		private static bool ValidateABNativeTagWithDimension(ABTagCommonHelper abTagCommonHelper, string scope, UserTagName utn, string dimensionStr, List<string> tagAttributes, ref UserTagName validTag, int validateIndex, string deviceTypeFilter)
		{
			bool isValidTag = false;
			string finalTag = utn.TagName + dimensionStr;
			string dataTypeNoDim = utn.DataType.Contains("[") ? utn.DataType.Substring(0, utn.DataType.IndexOf("[")) : utn.DataType;

			//if the dimension and type is provided issue# 6488 fix on successful validation we will create the UserTagName
			//disply it in the combo as well as append it to basic Device
			if (utn.ChildTagNameList != null && utn.ChildTagNameList.Any(tag => string.Equals(tag.TagName, finalTag)))
			{
				validTag = utn.ChildTagNameList.FirstOrDefault(tag => string.Equals(tag.TagName, finalTag));
				isValidTag = ValidateABNativeSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
			}
			else
			{
				UserTagName newTagName = new UserTagName(utn, finalTag, dataTypeNoDim, false);
				newTagName.Level = utn.Level + 1;
				abTagCommonHelper.SetNeedExpand(newTagName, newTagName.DataType, false, scope);
				validTag = newTagName;

				isValidTag = ValidateABNativeSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
				if (isValidTag)
				{
					if (utn.ChildTagNameList == null)
						utn.ChildTagNameList = new List<UserTagName>();

					utn.ChildTagNameList.Add(newTagName);
				}
			}
			return isValidTag;
		}

		/// <summary>
		/// Only a node flagged IsNeedExpand and not yet IsAllExpanded is expanded. Its existing
		/// children go to GetSubTagNames keyed by TagName, together with the root node. The
		/// returned list replaces ChildTagNameList, and IsAllExpanded stops a second pass.
		/// </summary>
		private static void ExpandAllSubTagNames(UserTagName utn, ABTagCommonHelper abTagCommonHelper, string scope)
		{
			if (utn.IsNeedExpand && !utn.IsAllExpanded)
			{
				UserTagName rootUTN = GetRootUTN(utn);

				Dictionary<string, UserTagName> tagDict = new Dictionary<string, UserTagName>();
				if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
					tagDict = utn.ChildTagNameList.ToDictionary(subUTN => subUTN.TagName);

				utn.ChildTagNameList = abTagCommonHelper.GetSubTagNames(rootUTN, utn, utn.DataType, scope, tagDict);
				utn.IsAllExpanded = true;
			}
		}

		/// <summary>
		/// Follows ParentTag links to the topmost node; a node with no parent returns itself.
		/// </summary>
		public static UserTagName GetRootUTN(UserTagName utn)
		{
			while (utn.ParentTag != null)
			{
				utn = utn.ParentTag;
			}

			return utn;
		}

		/// <summary>
		/// Reads declared bounds between the first '[' and first ']' of dataType, and the user's
		/// indexes the same way. It requires the same count, 0 &lt;= index &lt; bound for each, and
		/// an even index for SINT(STRING) types. On success dimensionStr is rebuilt as "[a,b]" from
		/// the parsed numbers, so spaces around numbers drop out. E.g. "INT[10,4]" accepts "[9, 3]"
		/// as "[9,3]" but rejects "[10,0]", and "SINT(STRING)[20]" rejects "[3]". Non-numeric parts
		/// throw, are logged and give false, and a type without '[' gives false.
		/// </summary>
		private static bool ValidateABDimension(string dataType, ref string dimensionStr)
		{
			bool isValid = false;

			try
			{
				if (dataType.Contains("["))
				{

					int startSB = dataType.IndexOf("[");
					int endSB = dataType.IndexOf("]");
					string[] bits = dataType.Substring(startSB + 1, endSB - 1 - startSB).Split(',');

					startSB = dimensionStr.IndexOf("[");
					endSB = dimensionStr.IndexOf("]");
					string[] actualBits = dimensionStr.Substring(startSB + 1, endSB - 1 - startSB).Split(',');

					if (bits.Length == actualBits.Length)
					{
						StringBuilder fixedTag = new StringBuilder();
						fixedTag.Append("[");

						for (int index = 0; index < bits.Length; index++)
						{
							int max_value = Convert.ToInt32(bits[index]);
							int user_settings = Convert.ToInt32(actualBits[index]);

							if (user_settings < max_value && user_settings >= 0)
							{
								if (dataType.StartsWith("SINT(STRING)") && user_settings % 2 != 0)
								{
									isValid = false;
									break;
								}

								isValid = true;

								fixedTag.Append(user_settings.ToString());
								if (index != bits.Length - 1)
									fixedTag.Append(",");
							}
							else
							{
								isValid = false;
								break;
							}
						}

						fixedTag.Append("]");
						if (isValid)
						{
							dimensionStr = fixedTag.ToString();
						}
					}
				}
			}
			catch (Exception e)
			{
				ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(e.Message, e.StackTrace), e);
			}

			return isValid;
		}

		/// <summary>
		/// Counts cross-reference entries per tag name, summed over that key's devices, with any
		/// "Program:&lt;name&gt;." prefix removed. When several keys reduce to the same name, only
		/// the first key seen is counted; later ones are skipped, not added.
		/// </summary>
		public static Dictionary<string, int> RemoveProgramPrefixAndGetNormalTag(Dictionary<string, List<DeviceInfo>> deviceDict)
		{
			Dictionary<string, int> tagDict = new Dictionary<string, int>();

			foreach (var tagDevicePair in deviceDict)
			{
				string tag = CheckAndRemoveProgramPrefix(tagDevicePair.Key);
				if (!tagDict.ContainsKey(tag))
					tagDict.Add(tag, tagDevicePair.Value.Sum(deviceInfo => deviceInfo.lstCrossReferenceData.Count));
			}

			return tagDict;
		}

		/// <summary>
		/// The prefix check counts case and cuts through the first '.', so
		/// "Program:Main.Tank.Level" gives "Tank.Level". With no '.', IndexOf gives -1 and the tag
		/// comes back unchanged.
		/// </summary>
		private static string CheckAndRemoveProgramPrefix(string tag)
		{
			if (tag.StartsWith("Program:"))
			{
				var index = tag.IndexOf(".");
				tag = tag.Substring(index + 1);
			}

			return tag;
		}

		/// <summary>
		/// Any scope other than "Controller" yields "Program:&lt;scope&gt;.&lt;tag&gt;", e.g.
		/// "Main" and "Tank" give "Program:Main.Tank".
		/// </summary>
		public static string GetFinalName(string tagName, string scope)
		{
			if (!string.Equals(scope, "Controller"))
			{
				tagName = "Program:" + scope + "." + tagName;
			}
			return tagName;
		}

		/// <summary>
		/// Post-order walk: children are updated first. UsedSubTagCount then counts the direct
		/// children that are used themselves or have used children. E.g. children A (Used 1), B
		/// (Used 0, UsedSubTagCount 2) and C (neither) give 2.
		/// </summary>
		public static void SetSubUserTagNamesUsedCount(UserTagName utn)
		{
			int validSubTagCount = 0;
			if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
			{
				foreach (UserTagName userTagName in utn.ChildTagNameList)
				{
					SetSubUserTagNamesUsedCount(userTagName);
					if (userTagName.Used > 0 || userTagName.UsedSubTagCount > 0)
						validSubTagCount++;
				}
			}
			utn.UsedSubTagCount = validSubTagCount;
		}

		/// <summary>
		/// maxID is 0 when no IDs are in use.
		/// </summary>
		public static void GetUsedMaxID(ABTagInformation abTagInformation, ref int maxID)
		{
			maxID = 0;
			if (abTagInformation.UsedTagIDDict != null && abTagInformation.UsedTagIDDict.Count > 0)
				maxID = abTagInformation.UsedTagIDDict.Max(item => item.Key);
		}

		/// <summary>
		/// Child names carry their ancestors' names as a prefix, so the first oldTagName.Length
		/// characters of every descendant are replaced. Renaming "Tank" to "Vessel" turns
		/// "Tank.Level" into "Vessel.Level" and "Tank.Level.3" into "Vessel.Level.3". A same-name
		/// call changes nothing.
		/// </summary>
		public static void RenameTagName(UserTagName utn, string newTagName)
		{
			string oldTagName = utn.TagName;
			if (!string.Equals(oldTagName, newTagName))
			{
				utn.TagName = newTagName;
				RenameSubTagNames(utn.ChildTagNameList, oldTagName.Length, newTagName);
			}
		}

		/// <summary>
		/// The same old length is used at every depth because each descendant name begins with the
		/// renamed root's old name.
		/// </summary>
		public static void RenameSubTagNames(List<UserTagName> subUserTagNameList, int oldTagNameLength, string newTagName)
		{
			if (subUserTagNameList != null && subUserTagNameList.Count > 0)
			{
				foreach (UserTagName subUserTagName in subUserTagNameList)
				{
					subUserTagName.TagName = newTagName + subUserTagName.TagName.Substring(oldTagNameLength);
					RenameSubTagNames(subUserTagName.ChildTagNameList, oldTagNameLength, newTagName);
				}
			}
		}

		/// <summary>
		/// Runs only for array parents that are not expandable. Adjacent pairs are compared by
		/// seed, with seeds cached, and the whole list is reordered only if some pair is out of
		/// order. Exceptions are logged.
		/// </summary>
		public static void SortSubTags(UserTagName parentTag)
		{
			try
			{
				bool isSortRequired = false;
				if (!parentTag.IsNeedExpand && parentTag.DataType.Contains("["))
				{
					Dictionary<UserTagName, Int64> seedDict = new Dictionary<UserTagName, Int64>();

					for (int i = 0; i < parentTag.ChildTagNameList.Count; i++)
					{
						if (i < parentTag.ChildTagNameList.Count - 1)
						{
							if (!seedDict.ContainsKey(parentTag.ChildTagNameList[i]))
								seedDict.Add(parentTag.ChildTagNameList[i], GetSortSeed(parentTag.ChildTagNameList[i]));

							if (!seedDict.ContainsKey(parentTag.ChildTagNameList[i + 1]))
								seedDict.Add(parentTag.ChildTagNameList[i + 1], GetSortSeed(parentTag.ChildTagNameList[i + 1]));

							if (seedDict[parentTag.ChildTagNameList[i]] > seedDict[parentTag.ChildTagNameList[i + 1]])
							{
								isSortRequired = true;
								break;
							}
						}
					}

					if (isSortRequired)
					{
						parentTag.ChildTagNameList = parentTag.ChildTagNameList.OrderBy(subUTN =>
						{
							Int64 order = 0;
							if (seedDict.ContainsKey(subUTN))
								order = seedDict[subUTN];
							else
								order = GetSortSeed(subUTN);

							return order;
						}).ToList();
					}

					seedDict.Clear();
				}
			}
			catch (Exception ex)
			{
				ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
			}
		}

		/// <summary>
		/// Takes the text from the last '.' when one appears past position 0, and combines the
		/// parsed dimensions in base 65536 so earlier indexes weigh more. E.g. {2,3} gives
		/// 2*65536+3 = 131075, which sorts after {1,65535} = 131071.
		/// </summary>
		private static Int64 GetSortSeed(UserTagName utn)
		{
			Int64 sortSeed = 0;
			int[] dimensions;
			string tagName = utn.TagName;
			int indexOfDim = utn.TagName.LastIndexOf(".");
			if (indexOfDim > 0)
				tagName = utn.TagName.Substring(indexOfDim);

			// The dimension count passed is the number of commas plus one.
			ABTagCommonHelper.ValidateDimension(tagName.Split(",".ToCharArray()[0]).Length, tagName, true, out dimensions);
			if (dimensions.Length > 0)
			{
				for (int i = 0; i < dimensions.Length; i++)
				{
					//every dimension will be 16 bit value maximum2^16 = 65536
					sortSeed = sortSeed * 65536 + dimensions[i];
				}
			}
			return sortSeed;
		}
	}
}
