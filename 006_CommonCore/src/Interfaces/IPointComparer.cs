using System.Windows;
using System.Collections.Generic;
using Common.Core.Models.Zoom.Points;

namespace Common.Core.Interfaces
{
    /// <summary>
    ///     Point比較用のクラスのインターフェース
    /// </summary>
    public interface IPointComparer : IEqualityComparer<Point>, IEqualityComparer<ImagePoint>
    {
        //-------------------------------------------------------------
        // インスタンスメソッド

        /// <summary>
        ///     指定したオブジェクトが等しいかどうかを判定します
        /// </summary>
        /// <param name="lhs">比較対象 1</param>
        /// <param name="rhs">比較対象 2</param>
        /// <returns>等しいなら true、違うなら false</returns>
        bool Equals(Point lhs, Point rhs);

        /// <summary>
        ///     指定したオブジェクトのハッシュ値を返します
        /// </summary>
        /// <param name="obj">ハッシュ値を取得するオブジェクト</param>
        /// <returns>objにおけるハッシュコード</returns>
        int GetHashCode(Point obj);
    }	// interface IPointComparer
}
