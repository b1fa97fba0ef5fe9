/*
 * Weapon data as the API returns it, with one shared empty instance standing for no weapon.
 * ToWeapon combines the stored values with the name, bundle, element type and cost from the global
 * MstItem master. UpdateUnitId rewrites which unit holds the weapon in this object only.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// 武器情報（APIレスポンス）
	/// </summary>
	public class WeaponInfo
	{
		/// <summary>
		/// 武器なしを表す共有インスタンス。参照で比較される。
		/// </summary>
		public static readonly WeaponInfo NULL = new WeaponInfo();

		public int id;
		public string mst_item_code;
		public int lv;
		public int exp;
		public int attack;
		public int element_lv;
		public string mst_skill_code;
		/// <summary>
		/// 装備しているユニットのID（装備していなければ 0）
		/// </summary>
		public int unit_id;
		public int real_max_lv;
		public int ext_lv_count;
		/// <summary>
		/// 入手日時 (ISO8601)
		/// </summary>
		public string created_at;

		public string MstItemCode { get { return mst_item_code; } }
		public int UnitId { get { return unit_id; } }
		public int Real_max_lv { get { return real_max_lv; } }
		public int Ext_lv_count { get { return ext_lv_count; } }

		/// <summary>
		/// マスタ（グローバルの MstItem）
		/// </summary>
		public MstItem MstItem
		{
			get { return global::MstItem.FindByCode( mst_item_code ); }
		}

		/// <summary>
		/// 装備ユニットIDを書き換える。
		/// </summary>
		public void UpdateUnitId( int unitId )
		{
			// Only this object changes; a Weapon already built by ToWeapon keeps the unit id it
			// was given.
			this.unit_id = unitId;
		}

		/// <summary>
		/// 画面・戦闘用の Weapon に変換する。名前・属性・コストはマスタから。
		/// </summary>
		public Weapon ToWeapon()
		{
			// MstItem does a lookup on every read, so it is fetched once here and used for all
			// four master values.
			var mst = MstItem;
			// unit_id is passed twice and fills two constructor parameters with the same
			// equipped-unit id.
			var weapon = new Weapon( id, mst.Name, mst.BundleName, mst_item_code, mst.ElementType, element_lv, lv, attack,
				mst_skill_code, mst.Cost, unit_id, unit_id, real_max_lv, ext_lv_count );
			weapon.Exp = exp;
			// When created_at is empty or missing, TakenAt keeps whatever the Weapon constructor
			// set.
			if ( !string.IsNullOrEmpty( created_at ) )
			{
				weapon.TakenAt = created_at.ToDateTime();
			}
			return weapon;
		}

		public override string ToString()
		{
			return string.Format( "[WeaponInfo: id={0}, mst_item_code={1}, lv={2}, exp={3}, attack={4}, element_lv={5}, mst_skill_code={6}, unit_id={7}, real_max_lv={8}, ext_lv_count={9}, created_at={10}]",
				id, mst_item_code, lv, exp, attack, element_lv, mst_skill_code, unit_id, real_max_lv, ext_lv_count, created_at );
		}
	}
}
