using UnityEngine;

namespace Belrador.System.API.Common 
{
	/// <summary>
	/// 一部のレスポンス情報で使われる
	/// ページ情報の抽象クラス。
	/// page 現ページ
	/// maxPage 最大ページ
	/// count 件数... と共に、
	/// json 上の表記
	/// "pagenate {
	/// 	"page"=>1,
	/// 	"max_page"=>1,
	/// 	"count"=>2,
	///		"per_page"=>20
	/// }"
	/// として記述される
	/// </summary>
	public abstract class AbstractPagenateData {

		//	現在のページ
		protected int page;
		//	最大ページ
		protected int max_page;
		//	総件数
		protected int count;
		//	1ページあたりの件数
		protected int per_page;

		/// <summary>
		/// 現在のページ数
		/// </summary>
		/// <value>ページ</value>
		public int Page {
			get { return page; }
		}

		/// <summary>
		/// 最大ページ数
		/// </summary>
		/// <value>最大ページ</value>
		public int MaxPage {
			get { return max_page; }
		}

		/// <summary>
		/// 取得件数
		/// </summary>
		/// <value>総件数</value>
		public int Count {
			get { return count; }
		}

		/// <summary>
		/// 1ページあたりの件数
		/// </summary>
		/// <value>1ページあたりの件数</value>
		public int PerPage {
			get { return per_page; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.AbstractPagenateData"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.AbstractPagenateData"/>.</returns>
		public override string ToString ()
		{
			return string.Format ("[PagenateData: page={0}, max_page={1}, count={2}, per_page={3}]", page, max_page, count, per_page);
		}
	}
}
