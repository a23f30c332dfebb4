using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 列挙型システム要件を定義するクラスです。
    /// </summary>
    internal class EnumSystemRequirement
        : SystemRequirement
    {
        /// <summary>
        /// 与えられた <see cref="SystemSetting"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="setting">設定を指定します。</param>
        /// <param name="values">選択可能な値の一覧を指定します。</param>
        public EnumSystemRequirement(SystemSetting setting, IReadOnlyList<string> values)
            : base(setting)
        {
            // The list is kept as given, so later changes made by the caller to it show through
            // Values.
            this.Values = values;
        }

        /// <summary>
        /// 選択可能な値の一覧を取得します。読み取り専用プロパティです。
        /// </summary>
        public IReadOnlyList<string> Values { get; }
    }
}
