/*
 * The store a build sells through (PaymentManager.storeType). BUNDLED: a build where everything counts as bought.
 */
public enum STORE_TYPE{
	GOOGLE_PLAY,
	SAMSUNG,
	BUNDLED
}
