/*
 * Single-method contract for anything that starts a movie through startMovie.
 */
using UnityEngine;

public interface GatyaMovieManager {
	void startMovie();
}
