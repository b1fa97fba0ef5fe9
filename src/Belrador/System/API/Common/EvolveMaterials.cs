/*
 * A serializable pair of an evolve material code and a count, exposed through plain read-write
 * properties. The private fields carry SerializeField, so Unity serializes them even though they
 * are private.
 */
using System;
using UnityEngine;

namespace Belrador.System.API.Common 
{
	/// <summary>
	/// EvolveMaterials クラス
	/// </summary>
	[Serializable]
	public class EvolveMaterials {
		[SerializeField] private string     mst_evolve_material_code;
		[SerializeField] private int        num;

		/// <summary>
		/// Mst_evolve_material_code プロパティ(読み書き可能)
		/// </summary>
		public string     Mst_evolve_material_code {
			get {
				return mst_evolve_material_code;
			}
			set {
				mst_evolve_material_code = value;
			}
		}

		/// <summary>
		/// Num プロパティ(読み書き可能)
		/// </summary>
		public int        Num {
			get {
				return num;
			}
			set {
				num = value;
			}
		}
        /// <summary>
        /// Formats both fields for logging; a null code prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[EvolveMaterials: mst_evolve_material_code={0}, num={1}]", mst_evolve_material_code, num);
        }
    }
}
