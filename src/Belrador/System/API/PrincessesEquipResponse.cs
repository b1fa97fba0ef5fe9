/*
 * Request and reply types for /princesses/equip. SetParam copies the nine slot values of a
 * PrincessEquipment into nullable fields, and the reply returns the princess after the change
 * together with the change in coordination rating.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /princesses/equip のリクエスト。部位ごとのアイテムID（外すなら null）。
	/// </summary>
	public class PrincessesEquipRequest : APIRequestWithSign
	{
		public int? earing;
		public int? necklace;
		public int? hairband;
		public int? glasses;
		public int? headband;
		public int? broach;
		public int? hairstyle;
		public int? dress;
		public int? oparts;

		public override void SetParam( params object[] requestParams )
		{
			// The single argument must be a PrincessEquipment. Every slot is copied, so a slot
			// meant to stay as it is must still hold its current item id, because a null there is
			// sent as removal.
			var equipment = (PrincessEquipment)requestParams[0];
			this.earing = equipment.Earing;
			this.necklace = equipment.Necklace;
			this.hairband = equipment.Hairband;
			this.glasses = equipment.Glasses;
			this.headband = equipment.Headband;
			this.broach = equipment.Broach;
			this.hairstyle = equipment.Hairstyle;
			this.dress = equipment.Dress;
			this.oparts = equipment.Oparts;
		}
	}

	/// <summary>
	/// /princesses/equip のレスポンス
	/// </summary>
	public class PrincessesEquipResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 着替え後の姫さま
			/// </summary>
			public Princess princess;
			/// <summary>
			/// コーディネートの評価の変化
			/// </summary>
			public int coordination_diff;

			public Princess Princess { get { return princess; } }
			public int CoordinationDiff { get { return coordination_diff; } }
		}
	}
}
