/*
 * Groups a type, a collision callback, an index and an offset; Dispose nulls only this copy's
 * callback.
 */
namespace DradaRa.GAME.WorldObjects {
	public struct COLL_PART_WORLDOBJ : System.IDisposable {
		public int m_partsType;
		public WorldObject.TYPE_CB_COLL_ACTOR m_consequenceCb;
		public int m_partResponseIdx;
		public Microsoft.Xna.Framework.Vector2 m_partResponseDec;

		public void Dispose() {
			m_consequenceCb = null;
		}
	}

}
