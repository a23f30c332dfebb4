/*
 * Part of TagsControl: a small tag object that pairs a controller name with a button type, plus
 * two helpers that feed grid columns into the data-name assignment for global data items.
 */
using System.Collections.Generic;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Tools.OpcUa;

using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        private class ButtonTag
        {
            /// <summary>
            /// Left writable so that ControllerName can point the tag at another controller, while
            /// the button type stays fixed once constructed.
            /// </summary>
            private string _controllerName;
            private readonly ButtonType _buttonType;

            public ButtonTag(string controllerName, ButtonType buttonType)
            {
                _controllerName = controllerName;
                _buttonType = buttonType;
            }

            public string ControllerName
            {
                get => _controllerName;
                set => _controllerName = value;
            }

            public ButtonType ButtonType => _buttonType;
        }

        /// <summary>
        /// Returns the same gridColumns collection whatever item is passed.
        /// </summary>
        private IEnumerable<GridColumn> GetDataNamesColumns(IGlobalDataItem globalDataItem)
        {
            return gridColumns;
        }

        /// <summary>
        /// Forwards to the overload that takes a string, passing the column's FieldName as the
        /// name, and returns that overload's result.
        /// </summary>
        private bool SetDataNameIfPossible((IGlobalDataItem GlobalDataItem, GridColumn Column) arg)
        {
            return SetDataNameIfPossible(arg.GlobalDataItem, arg.Column.FieldName);
        }
    }
}
