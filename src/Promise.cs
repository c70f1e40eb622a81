using System;

/// <summary>
/// 非同期処理を同期的に書くためのクラスです
/// </summary>
/// <typeparam name="T">値の型</typeparam>
public class Promise<T> {
	
	private Lazy<T> lazyValue;
	
	/// <summary>
	/// 非同機で値を取得する関数を渡します
	/// </summary>
	/// <param name="func">非同期の値を取得する関数</param>
	public Promise(Func<T> func) {
		this.lazyValue = new Lazy<T>(func);
	}
	
	/// <summary>
	/// すでに非同期で取得できるオブジェクトを渡します
	/// </summary>
	/// <param name="lazyValue">非同期の値を取得する関数</param>
	public Promise(Lazy<T> lazyValue) {
		this.lazyValue = lazyValue;
	}
	
	/// <summary>
	/// 値を取得する処理を実行し、返ってきた値は使いません
	/// </summary>
	public void thenVoid() {
		// Runs the function and discards the value.
		this.then((a) => {});
	}
	
	/// <summary>
	/// 前の処理で返ってきた値を渡す関数を渡します
	/// </summary>
	/// <param name="callback">次の処理</param>
	public void then(Action<T> callback) {
		// Each then or onError call runs the function again on its own thread, so calling both
		// runs it twice.
		this.lazyValue.apply(callback);
	}
	
	/// <summary>
	/// エラーが帰ってきた場合に処理を渡す関数を渡します
	/// </summary>
	/// <param name="onerror">次の処理</param>
	public void onError(Action<Exception> onerror) {
		// Only the error handler is used, and a successful value is ignored.
		this.lazyValue.apply(_ => {}, onerror);
	}
	
	/// <summary>
	/// 前の処理で返ってきた値を別の型に変換する関数を渡します
	/// </summary>
	/// <param name="callback">次の処理</param>
	public Promise<S> then<S>(Func<T, S> callback) {
		// The mapped promise runs the source function synchronously inside its own thread.
		var lazy = new Lazy<S>(() => callback(this.lazyValue.toStrict()));
		return new Promise<S>(lazy);
	}
	
}
