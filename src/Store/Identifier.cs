/*
 * Pairs a product's shared id with its platform ids; the Android id is always the iOS id with a
 * fixed prefix.
 */
using UnityEngine;

namespace Store{
	public class Identifier
	{
		/// <summary>
		/// The identifier in network.
		/// </summary>
		public string Id;//共通

		/// <summary>
		/// The identifier in iOS.
		/// </summary>
		public string IdiOS;

		/// <summary>
		/// The identifier in Android.
		/// </summary>
		public string IdAndroid;

		public Identifier(string id,string idios)
		{
			Id=id;//purchase.csで定義したid、ネットワーク上で同じ
			IdiOS=idios;//gold_1　これでリクエストすると@jp.melvolor.~が返ってくるので、編集しておくといいよ
			IdAndroid="jp.melvolor."+idios;
		}
	}
}
