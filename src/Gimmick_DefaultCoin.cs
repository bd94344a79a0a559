/*
 * Sets up the base coin shower as a single burst on the first physics step over a 4 by 6 grid of
 * offsets. A static flag, read through IsDefaultCoinGenerate, stays true from Awake until that
 * burst ends.
 */
using UnityEngine;

/// <summary>
/// Gimmick_DefaultCoin.cs
/// </summary>
public class Gimmick_DefaultCoin : Gimmick_CoinShower
{
	private const int DEFAULT_LINE = 4;
	private const int DEFAULT_COLUMN = 6;
	
	private const float START_XPOSITION = -2.75f;
	private const float START_ZPOSITION = -0.4f;
	private const float COIN_INTERVAL = 1.1f;
	
	private const float GENERATE_YPOSITION = -7.5f;
	
	private readonly int[] IgnoreGenerateIndexes = new int[]
	{
		18, 23
	};
	private readonly Vector3 IgnoredCoinPosition = new Vector3( 0f, -15f, 0f );

	// 生成フラグ
	private static bool sIsDefaultCoinGenrate;
	
	
	protected override void Awake()
	{
		GenerateInterval = 0;
		GenerateCoinStickStep = 1;
		GeneratePosition = new Vector3[ DEFAULT_LINE * DEFAULT_COLUMN ];

		for (int line = 0; line < DEFAULT_LINE; line++)
		{
			for (int column = 0; column < DEFAULT_COLUMN; column++)
			{
				int aCalcIndex = line * DEFAULT_COLUMN + column;
				
				bool aIsIgnore = false;
				for (int list_index = 0; list_index < IgnoreGenerateIndexes.Length; list_index++)
				{
					if (aCalcIndex == IgnoreGenerateIndexes[ list_index ])
					{
						aIsIgnore = true;
						break;
					}
				}
				
				if (aIsIgnore)
				{
					// Skipped cells still take a coin from the pool but put it at y -15 instead of
					// on the grid.
					GeneratePosition[ aCalcIndex ] = IgnoredCoinPosition;
				}
				else
				{
					Vector3 aPosition = new Vector3(
						START_XPOSITION + COIN_INTERVAL * column,
						GENERATE_YPOSITION,
						START_ZPOSITION + COIN_INTERVAL * line
					);
				
					GeneratePosition[ aCalcIndex ] = aPosition;
				}
			}
		}
		
		sIsDefaultCoinGenrate = true;
		
		// The grid and step settings must be in place before base.Awake copies their lengths into
		// its counters.
		base.Awake();
	}
	
	protected override void OnGenerateTerminate()
	{
		sIsDefaultCoinGenrate = false;
		base.OnGenerateTerminate();
	}
	
	
	public static bool IsDefaultCoinGenerate()
	{
		return sIsDefaultCoinGenrate;
	}
}
