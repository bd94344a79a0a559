/*
 * Expands a weight table into a flat array where each index appears as many times as its weight,
 * e.g. {2,0,1} gives {0,0,2}, so a uniform pick from it selects indexes by weight.
 */
using UnityEngine;

public class LotteryArray : MonoBehaviour
{
	/// <summary>
	/// 	抽選の割合表から抽選数の整数配列を生成する。
	/// </summary>
	/// <param name="aRecipe">抽選の割合表</param>
	/// <returns>抽選数の整数配列</returns>
	public static int[] GenerateLotteryArray( int[] aRecipe )
	{
		int lotteryArraySize = 0;
		for( int i=0; i < aRecipe.Length; i ++ )
		{
			lotteryArraySize += aRecipe[i];
		}
		int lotteryArrayIndex = 0;
		int[]	lotteryArray = new int[lotteryArraySize];
		for( int indexOfRecipe = 0 ; indexOfRecipe < aRecipe.Length ; indexOfRecipe ++ )
		{
			for( int i=0; i < aRecipe[indexOfRecipe]; i++)
			{
				lotteryArray[ lotteryArrayIndex ] = indexOfRecipe;
				lotteryArrayIndex++;
			}
		}
		return lotteryArray;
	}
}
