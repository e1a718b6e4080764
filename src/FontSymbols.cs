/*
 * Holds two single-character string constants named for bulb and multiply symbols.
 */
using UnityEngine;

public class FontSymbols 
{
	public const string BULB_SYMBOL = "¥";
	public const string MULTIPLY_SYMBOL = "¿";
}
