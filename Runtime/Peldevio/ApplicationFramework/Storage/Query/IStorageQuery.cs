#region 參考命名空間

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Storage.Common;
#endregion

namespace Peldevio.ApplicationFramework.Storage.Query
{
    /// <summary>
    /// 定義儲存命令執行方法，藉由繼承實作，形成不同的儲存媒介。
    /// </summary>
    public interface IStorageQuery
    {
        /// <summary>
        /// 新增多筆資料至資料來源
        /// </summary>
        /// <param name="items">資料集合</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Insert(params IStorableItem[] items);

        /// <summary>
        /// 修改多筆資料至資料來源
        /// </summary>
        /// <param name="items">資料集合</param>
        /// <param name="overwrite">是否覆蓋原本的資料</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Update(IEnumerable<IStorableItem> items, bool overwrite = true);

        /// <summary>
        /// 取代集合中具有相同的主鍵的舊資料
        /// </summary>
        /// <param name="items">資料集合</param>
        /// <remarks>只會取代表中具有相同的主鍵的舊資料，集合中的資料主鍵如果没和表中的資料相同，該項資料不會新增至表中</remarks>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Replace(IEnumerable<IStorableOverwriteItem> items);

        /// <summary>
        /// 刪除多筆資料至資料來源
        /// </summary>
        /// <param name="items">資料集合</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete(params IStorableItem[] items);

        /// <summary>
        /// 依主鍵刪除多筆資料至資料來源
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <param name="primaryKeys">主鍵集合</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete<T>(string tableName, params T[] primaryKeys);


        /// <summary>
        /// 刪除多筆資料至資料來源
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <param name="whereExpression">條件式</param>
        /// <param name="top">刪除的筆數</param>
        /// <param name="sortColumns">要排序的欄位集合</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete(string tableName, WhereExpression whereExpression = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);

        /// <summary>
        /// 執行 Select Query 並返回結果
        /// </summary>
        /// <typeparam name="T">運算式結果回傳型別</typeparam>
        /// <param name="callback">回傳結果運算式</param>
        /// <param name="tableName">Table 名稱</param>
        /// <param name="whereExpression">Where 條件</param>
        /// <param name="top">每頁數量</param>
        /// <param name="columns">要搜尋的欄位集合</param>
        /// <param name="sortColumns">要排序的欄位集合</param>
        /// <returns>由運算式所得結果</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T Select<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null, string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);
        /// <summary>
        /// Runs a caller-written query string as is, so unlike Select it gets no table name, where
        /// expression, column list, row limit or sort order. The callback reads the returned
        /// IDataReader and decides what is returned. Any query text the caller builds goes straight
        /// to the data source, so values placed in it must already be in the form that source
        /// accepts.
        /// </summary>
        T SelectQuery<T>(Func<IDataReader, T> callback, string query);

        /// <summary>
        /// Read-only value each storage provider supplies for multiple selects. The interface gives
        /// it no documented meaning, range or default, so the implementing provider defines what it
        /// means and callers should not assume a fixed value.
        /// </summary>
        int MultipleSelectFactor { get; } 
        /// <summary>
        /// 資料表是否有任何資料
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <returns>有任何資料=True，資料表沒有任何資料=false</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool Any(string tableName);

        /// <summary>
        /// 資料表的會有多少資料列
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <param name="whereExpression">Where 條件</param>
        /// <returns>資料表的會有多少資料列</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        long Count(string tableName, WhereExpression whereExpression = null);

        /// <summary>
        /// 取得某阻棟位的的最大值
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <param name="columnName">欄位</param>
        /// <returns>某阻棟位的的最大值</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T MaxValue<T>(string tableName, string columnName, WhereExpression whereExpression = null);

        /// <summary>
        /// 取得某阻棟位的的最小值
        /// </summary>
        /// <param name="tableName">資料表名稱</param>
        /// <param name="columnName">欄位</param>
        /// <returns>某阻棟位的的最小值</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T MinValue<T>(string tableName, string columnName, WhereExpression whereExpression = null);
    }
}
