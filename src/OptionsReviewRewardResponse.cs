using Belrador.System.API.Internal;

/// <summary>
/// /options/review_reward のレスポンス（リクエストは EmptyRequestWithSign）。レビューのお礼。
/// 使う側（SystemMenuMain）が名前空間を取り込んでいないのでグローバルに置く。
/// </summary>
public class OptionsReviewRewardResponse : APIResponse
{
	public ResponseData data;

	public ResponseData Data { get { return data; } }

	public class ResponseData
	{
		/// <summary>
		/// お礼をメッセージボックスに送ったか
		/// </summary>
		public bool send;

		public bool Send { get { return send; } }
	}
}
