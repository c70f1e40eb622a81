using System;
using System.Threading;

/// <summary>
/// 遅延ロードを行います。
/// </summary>
/// <typeparam name="T">ロードする値の型</typeparam>
public class Lazy<T> {
	
	/// <summary>
	/// Runs again on every apply or toStrict call, and the result is never cached.
	/// </summary>
	private Func<T> lazyCreator;
	
	/// <summary>
	/// 遅延ロードするためのインスタンスを作ります。
	/// </summary>
	/// <param name="lazyCreator">遅延ロードするためのデリゲート</param>
	public Lazy(Func<T> lazyCreator) {
		this.lazyCreator = lazyCreator;
	}
	
	/// <summary>
	/// このタスクを非同期で実行し値が取得できたら処理を行わせます
	/// </summary>
	/// <param name="callback">処理</param>
	/// <param name="onerror">エラー時処理</param>
	public void apply(Action<T> callback, Action<Exception> onerror = null) {
		Action body = () => {
			try{
				// Exceptions from the callback also go to onerror. Without onerror, they are
				// swallowed.
				callback(this.lazyCreator());
			}catch(Exception e){
				if(onerror != null){
					onerror(e);
				}
			}
		};
		// Each call starts a new thread, so the callback runs off the Unity main thread.
		var th = new Thread(body.Invoke);
		th.Start();
	}
	
	/// <summary>
	/// この遅延オブジェクトを取得します
	/// </summary>
	/// <returns>このデリゲートが返す値</returns>
	public T toStrict() {
		// Runs the creator on the caller's thread and blocks until it returns.
		return this.lazyCreator();
	}
}
