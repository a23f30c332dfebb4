/*
 * Offers the global function keys that are not already in use as a list of checkable entries, then
 * reports which ones were checked. Create filters the manager's global keys against the in-use
 * keys by KeyCode and wraps each remaining key code in a FunctionKeyViewModel that starts
 * unselected. SelectedKeys reads the IsSelected flags that callers set on those entries.
 */
using Peldevio.ApplicationFramework.Controls.FunctionKey;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    public class FunctionKeySelectorViewModel
    {
        private readonly IEnumerable<FunctionKeyViewModel> _functionKeyViewModels;

        public IEnumerable<FunctionKeyViewModel> FunctionKeyViewModels { get { return _functionKeyViewModels; } }

        public FunctionKeySelectorViewModel(IEnumerable<FunctionKeyViewModel> functionKeyViewModels)
        {
            _functionKeyViewModels = functionKeyViewModels;
        }

        public IEnumerable<IFunctionKey> SelectedKeys
        {
            // The query is lazy and runs again on every enumeration, building fresh FunctionKey
            // objects from only the Key of each checked entry.
            get { return FunctionKeyViewModels.Where(x => x.IsSelected).Select(x => new Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey(x.Key)); }
        }

        public static FunctionKeySelectorViewModel Create(FunctionKeyManager functionKeyManager, IEnumerable<IFunctionKey> keysInUse)
        {
            // A global key is dropped when any in-use key has the same KeyCode, even if it is a
            // different instance.
            var remainingKeys = functionKeyManager.GlobalFunctionKeys.Except(keysInUse, (k1, k2) => k1.KeyCode == k2.KeyCode, k => 0);
            // ToArray fixes the entries so that IsSelected flags set through FunctionKeyViewModels
            // persist; a lazy Select would build new, unselected view models on each enumeration.
            return new FunctionKeySelectorViewModel(remainingKeys.Select(k => new FunctionKeyViewModel(k.KeyCode)).ToArray());
        }
    }

    public class FunctionKeyViewModel
    {
        private readonly Keys _key;
        private bool _isSelected;

        public Keys Key { get { return _key; } }

        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }

        public FunctionKeyViewModel(Keys key)
        {
            _key = key;
        }

        public override string ToString()
        {
            return Key.ToString();
        }
    }
}
