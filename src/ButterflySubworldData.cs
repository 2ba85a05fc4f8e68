/*
 * Plain data shapes read from the butterfly config JSON: a subworld entry holds its number, a
 * level count and an ordered gift list, and each gift's counts and durations start at zero.
 */
using System.Collections.Generic;


public class ButterflySubworldData
{



	/// <summary>
	/// One-based; ButterflyData matches it against a zero-based index + 1.
	/// </summary>
	public int subworld;

	public int levelCount;

	public List<ButterFlyGiftItem> GiftItems;


}



public class ButterFlyGiftItem
{

	public int Coins;
	public int Hint1Count;
	public int Hint2Count;
	public int Hint3Count;

	public int Hint1SaleDuration;
	public int Hint2SaleDuration;
	public int Hint3SaleDuration;

	public ButterFlyGiftItem()
	{
		Coins = 0;
		Hint1Count = 0;
		Hint2Count = 0;
		Hint3Count = 0;

		Hint1SaleDuration = 0;
		Hint2SaleDuration = 0;
		Hint3SaleDuration = 0;

	}

}
