/*
 * Migrates documents from the old Trend control to TrendViewer by editing their XML. The protected
 * overrides are the entry points, and each returns a bool to its caller. Project conversion drops
 * trend viewer container user controls, deletes the trend source files they point to and the
 * project's TrendSources.xml, while cross and type reference files are deleted outright. XAML
 * conversion retypes Curve elements, strips properties TrendViewer lacks and renames Trend
 * elements into the namespace registered for TrendViewer. Designer conversion resets
 * RuntimeTrendSource values and sets certain Action type values to "Unknow".
 */
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	[XmlConverterVersion("1.40.520")]
	internal class XamlTrendToTrendViewerConverter : XamlConverter
	{
		#region フィールド
		private const string XamlOldType = "Trend";
		private const string XamlNewType = "TrendViewer";
		private const string CurveOldType = "Curve";
		/// <summary>
		/// Serves both as the XML namespace used to find Trend and Curve elements and as the type
		/// value that curve conversion writes back.
		/// </summary>
		private const string OldNamespace = "Peldevio.ApplicationFramework.Controls.Controls";
		private const string ShapeNamespace = "Peldevio.ApplicationFramework.Controls.Shapes";
		private const string ControlNamespaceKey = "Controls";
		private const string DataLoggerNamespace = "Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger";
		#endregion
		
		#region protectedメソッド
		/// <summary>クロス参照ファイルの変換を行います。</summary>
		/// <param name="crossReferenceFilePaths">クロス参照ファイルのパスリスト</param>
		/// <returns>処理が正常に終了したか否か。</returns>
		protected override bool ConvertCrossReferenceFiles(IEnumerable<string> crossReferenceFilePaths)
		{
			// The files are deleted rather than rewritten, and the result of DeleteFiles is passed
			// straight through.
			return this.DeleteFiles(crossReferenceFilePaths);
		}
		
		/// <summary>型参照ファイルの変換を行います。</summary>
		/// <param name="typeReferenceFilePaths">型参照ファイルのパスリスト</param>
		/// <returns>処理が正常に終了したか否か。</returns>
		protected override bool ConvertTypeReferenceFiles(IEnumerable<string> typeReferenceFilePaths)
		{
			return this.DeleteFiles(typeReferenceFilePaths);
		}
		
		/// <summary>プロジェクトファイルの変換を行います。</summary>
		/// <param name="projectPath">プロジェクトのパス</param>
		/// <param name="document">プロジェクトファイルのXML</param>
		/// <returns>処理が正常に終了したか否か。</returns>
		protected override bool ConvertProject(string projectPath, XDocument document)
		{
			// This query is lazy and is run again on each use; removeElements relies on that.
			IEnumerable<XElement> trendViewerContainers =
				from element in document.Descendants(XamlUserControl)
				select new {parent = element, config = element.Attribute(XamlControlConfig)} into anon
				where anon.config != null && anon.config.Value.Contains("Tag=eTrendViewerContainer")
				select anon.parent;
			
			// With no containers, nothing is deleted and false is returned.
			if (trendViewerContainers.Count() == 0)
			{
				return false;
			}
			
			// Materialized with ToList before the containers are removed, so every
			// RuntimeTrendSource attribute is read while it is still in the document; paths
			// resolving outside the project folder are dropped.
			IList<string> trendSourcePaths = (
				from element in trendViewerContainers
				select new {parent = element, runtimeTrendSource = element.Attribute(XName.Get("RuntimeTrendSource", "Peldevio.ApplicationFramework.Controls.Controls.Trend.TrendViewer"))} into anon
				where anon.runtimeTrendSource != null
				select Path.Combine(projectPath, anon.runtimeTrendSource.Value) into path
				where this.isInsideFolder(projectPath, path)
				select path).ToList();
			
			this.DeleteTrendSource(trendSourcePaths);
			this.deleteTrendSourceSettings(projectPath);
			// Runs last, because the source paths above are gathered from these same elements.
			this.removeElements(trendViewerContainers);

			return true;
		}

		/// <summary>XAMLファイルの変換を行います。</summary>
		/// <param name="document">XAMLのXML</param>
		/// <returns>処理が正常に終了したか否か。</returns>
		protected override bool ConvertXaml(XDocument document)
		{
			// Runs before the Trend check, so curves are converted even when the method returns
			// false for lack of Trend elements.
			this.convertCurves(document);
			
			IEnumerable<XElement> trends = this.FindElements(document, XamlOldType, ControlNamespaceKey, OldNamespace);
            
			if (trends.Count() == 0)
			{
				return false;
			}
            
			string prefix;
			string ns;
			// Registers the namespace of the TrendViewer type in the document and returns its
			// value in ns; prefix is not used here.
			this.AddNamespace(document, typeof(Peldevio.ApplicationFramework.Controls.Trend.TrendViewer), out ns, out prefix);
			
			this.rename(trends, ns);
			this.convertType(document, ns);

			return true;
		}
		
		/// <summary>デザイナファイルの変換を行います。</summary>
		/// <param name="windowFilePath">ファイルのパス</param>
		/// <param name="document">デザイナファイルのXML</param>
		/// <returns>変換が行われたか否か。</returns>
		protected override bool ConvertDesigner(string windowFilePath, XDocument document)
		{
			bool result = false;
			// Both conversions always run; the result is true if either one changed anything.
			if (this.convertRootType(document))
			{
				result = true;
			}
			if (this.convertUndefinedTypeAttributeValue(document))
			{
				result = true;
			}
			return result;
		}
		#endregion
		
		#region privateメソッド
		private void rename(IEnumerable<XElement> trendElements, string ns)
		{
			foreach (XElement trend in trendElements)
			{
				// Obsolete properties are removed before the element is renamed, then each direct
				// child is moved into the new namespace.
				this.removeObsoleteProperties(trend);
				this.RenameElement(trend, ns, XamlNewType);
				foreach (XElement child in trend.Elements())
				{
					this.renameTrend(child, ns);
				}
			}
		}
		
		private void renameTrend(XElement trend, string ns)
		{
			// 名前空間始まりのタグではない場合は処理をしない
			if(trend.Name.LocalName.StartsWith(Namespace) == false)
			{
				return;
			}
			
			// Keeps only the part after the last property delimiter and rebuilds the name from the
			// assembly name with FullXmlnsClrPattern.
			string name = trend.Name.LocalName.Split(XmlConverterManager.PropertyDelimiter).Last();
			string fullName = string.Format(FullXmlnsClrPattern, Peldevio.ApplicationFramework.Tools.XamlDesignInterface.ConstName.AssemblyName, name);
			this.RenameElement(trend, ns, fullName);
		}

		/// <summary>呼び出している型に合わせて新しい型に変換します。</summary>
		private void convertType(XDocument document, string ns)
		{
			// Handles property elements matched by XamlPropertyElement and Trend in the old
			// namespace, which rename leaves alone.
			foreach (XElement mode in this.FindElements(document, XamlPropertyElement, OldNamespace, XamlOldType))
			{
				// Mode is removed before ReserveMode takes its name, so the value that ends up as
				// Mode is the one ReserveMode held.
				this.replaceWithReserveMode(mode);
				this.RenameElement(mode, ns, XamlNewType);
				foreach (XElement modeProperty in mode.Elements())
				{
					// Keeps each child's local name and only moves it into the new namespace.
					this.RenameElement(modeProperty, ns, modeProperty.Name.LocalName);
				}
			}
		}
		
		/// <summary>新しい型で使用されないプロパティを削除します。</summary>
		/// <param name="trend">XMLのエレメント</param>
		private void removeObsoleteProperties(XElement trend)
		{
			// These nine properties are dropped, whether or not the element sets them.
			foreach (string propertyName in new List<string>
				{
					"ShowValueScale",
					"ShowTimeScale",
					"ShowLegend",
					"LegendPosition",
					"GridVisible",
					"GridColor",
					"CurveThickness",
					"UpdateInterval",
					"TimeSpan",
				})
			{
				this.RemoveProperty(trend, propertyName);
			}
		}
		
		/// <summary>XMLの属性名を変更する</summary>
		/// <param name="element">XMLのエレメント</param>
		private void replaceWithReserveMode(XElement element)
		{
			this.RemoveProperty(element, "Mode");
			this.RenameProperty(element, "ReserveMode", "Mode");
		}

		private void removeElements(IEnumerable<XElement> elements)
		{
			// This ends only because elements is the lazy container query: each Remove takes the
			// element out of the document, so the next Count sees one fewer, and a materialized
			// list here would loop forever.
			while (elements.Count() > 0)
			{
				elements.First().Remove();
			}
		}

		private void DeleteTrendSource(IEnumerable<string> paths)
		{
			foreach (string path in paths)
			{
				this.DeleteFileSafe(path);
				// Also deletes the sibling .tmf file, for example "src/a.xml" gives "src/a.tmf"; a
				// path without an extension simply gets ".tmf" added.
				this.DeleteFileSafe(Path.ChangeExtension(path, ".tmf"));
			}
		}

		private bool isInsideFolder(string folderPath, string path)
		{
			try
			{
				// An empty folder path means the current directory, and the added trailing
				// separator stops "C:\proj" from matching "C:\project2\x".
				string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath)
					.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(path);
				// Uses the full path, so "C:\proj\..\other\x" becomes "C:\other\x" and is
				// rejected; the comparison ignores case.
				return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				// A path that GetFullPath cannot resolve counts as outside, so its file is not
				// deleted.
				return false;
			}
		}

		private void deleteTrendSourceSettings(string projectPath)
		{
			string filePath = Path.Combine(projectPath, "TrendSources.xml");
			this.DeleteFileSafe(filePath);
		}

		private void convertCurves(XDocument document)
		{
			// Curve elements are found under the old namespace and the Controls key; the list is
			// materialized before its type attributes are edited.
			XName curveName = XamlConverter.GetFullXamlTypeName(OldNamespace, ControlNamespaceKey, CurveOldType);
			List<XElement> curves = document.Descendants(curveName).ToList();
			if (curves.Count == 0)
			{
				return;
			}
			
			// A type value exactly equal to the shape namespace or the data logger namespace
			// string is set to the old namespace; any other value is kept.
			this.replace(ShapeNamespace, OldNamespace, curves);
			this.replace(DataLoggerNamespace, OldNamespace, curves);
		}

		#region ウィンドウ用コード
		/// <summary>
		/// 型属性の未定義の値を置換します。
		/// </summary>
		private bool convertUndefinedTypeAttributeValue(XDocument document)
		{
			bool result = false;
			// Every check runs even after an earlier one succeeds, so all four replacements are
			// applied.
			if(this.convertUndefined(document, typeof(Peldevio.ApplicationFramework.Tools.Action.Action), XamlBooleanTrue, "Unknow"))
			{
				result = true;
			}
			if(this.convertUndefined(document, typeof(Peldevio.ApplicationFramework.Tools.Action.Action), "Common.Value.Enums.EditableAction", "Unknow"))
			{
				result = true;
			}
			if(this.convertUndefined(document, typeof(Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo), XamlBooleanTrue, "Unknow"))
			{
				result = true;
			}
			if(this.convertUndefined(document, typeof(Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo), "Common.Value.Enums.ActionTargetKind", "Unknow"))
			{
				result = true;
			}
			
			return result;
		}
		
		/// <summary>
		/// typeの要素のサブ要素のうち、属性値がvalueと等しいものを
		/// replaceValueに置換します。
		/// </summary>
		/// <param name="document">編集対象のXML</param>
		/// <param name="type">親要素の型</param>
		/// <param name="value">置換される値</param>
		/// <param name="replaceValue">置換する値</param>
		private bool convertUndefined(XDocument document, Type type, string value, string replaceValue)
		{
			bool result = false;
			// type.Name is the short type name, such as "Action", and it matches elements in no
			// namespace.
			foreach(XElement typeElement in document.Descendants(type.Name).ToList())
			{
				if(this.replace(value, replaceValue, typeElement.Elements("PropertyValue")))
				{
					result = true;
				}
			}
			return result;
		}
		
		/// <summary>
		/// XmlConverterCoreTypeAttributeValue属性のvalueを置換します。
		/// </summary>
		/// <param name="value">置換される値</param>
		/// <param name="replaceValue">置換する値</param>
		/// <param name="elements">対象となる要素</param>
		private bool replace(string value, string replaceValue, IEnumerable<XElement> elements)
		{
			bool result = false;
			foreach(XElement e in elements)
			{
				XAttribute valueAttr = e.Attribute(Peldevio.ApplicationFramework.Tools.Serialization.Conversion.XmlConverterManager.TypeAttributeName);
				// The match is exact and case-sensitive; an element without the type attribute is
				// skipped.
				if(valueAttr != null && valueAttr.Value.Equals(value, StringComparison.Ordinal))
				{
					e.Attribute(Peldevio.ApplicationFramework.Tools.Serialization.Conversion.XmlConverterManager.TypeAttributeName).Value = replaceValue;
					result = true;
				}
			}
			
			return result;
		}

		/// <summary>
		/// ルートの型が新しい型の場合、トレンドソースの設定を変換します。
		/// </summary>
		private bool convertRootType(XDocument document)
		{
			// Only a Designer element that is a direct child of the root and in the Editor
			// namespace is considered.
			XElement designer = document.Root.Element(XName.Get("Designer", "Peldevio.ApplicationFramework.Editor"));
			if (designer == null)
			{
				return false;
			}
			
			XAttribute typeAttribute = designer.Attribute(XmlConverterManager.TypeAttributeName);
			// A case-sensitive substring test, so any type value containing "TrendViewer"
			// qualifies.
			if (typeAttribute == null || !typeAttribute.Value.Contains(XamlNewType))
			{
				return false;
			}
			
			return this.convertTrendSourceValues(designer);
		}

		/// <summary>
		/// トレンドソースのプロパティ値を初期値に置換します。
		/// </summary>
		private bool convertTrendSourceValues(XElement designer)
		{
			// Walks this exact nesting of child elements, so items at any other depth are not
			// touched.
			IEnumerable<XElement> properties = designer.Elements("propSheet")
				.Elements("property")
				.Elements("value")
				.Elements("property")
				.Elements("itemValue")
				.Elements("item")
				.Where(element => element.Attribute("Name").Value == "RuntimeTrendSource");
			
			bool result = false;
			foreach (XElement property in properties)
			{
				XElement valueElement = property.Element("property");
				if (valueElement == null)
				{
					continue;
				}
				
				XAttribute valueAttr = valueElement.Attributes("Value").FirstOrDefault();
				if (valueAttr == null)
				{
					continue;
				}
				
				// Every RuntimeTrendSource setting found is reset to this fixed value, even if it
				// already holds it.
				valueAttr.Value = "Runtime_TrendSource_None";
				result = true;
			}
			
			return result;
		}
		#endregion

		#endregion
	}
}
