using UnityEngine;

namespace Belrador.System.API.Common 
{
	/// <summary>
	/// 属性のかけらユーザ情報クラス
	/// </summary>
	public class ElementPieces
	{
		/// <summary>
		/// 炎のかけら数
		/// </summary>
		public	int fire;
		/// <summary>
		/// 水のかけら数
		/// </summary>
		public	int	water;
		/// <summary>
		/// 雷のかけら数
		/// </summary>
		public	int	thunder;
		/// <summary>
		/// 聖のかけら数
		/// </summary>
		public	int	light;
		/// <summary>
		/// 闇のかけら数
		/// </summary>
		public	int	dark;

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.ElementPieces"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.Common.ElementPieces"/>.</returns>
		public override string ToString ()
		{
			return string.Format ("[ElementPieces: fire={0}, water={1}, thunder={2}, light={3}, dark={4}]", fire, water, thunder, light, dark);
		}
	}
}
