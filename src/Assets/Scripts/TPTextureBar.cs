/*
 * Sizes a bar texture along X or Y to a fraction of its full pixel size: each RefreshBar overload
 * computes curVal/Total, scales FullOfPixelsIn960x640 on that axis into PixelsIn960x640 and calls
 * Refresh. A zero Total counts as full, and the fraction isn't clamped. Example: full width 200
 * with 30 of 120 gives 0.25 and width 50; 150 of 100 gives 300.
 */
using UnityEngine;

public class TPTextureBar : TPTextureMeta
{
	public Vector2 FullOfPixelsIn960x640;
	
	public override void TPObjectAwake()
	{
		// This override only sets the flag and does not call the base TPObjectAwake.
		bUseGUISetting = false;
	}
	
	public virtual float RefreshBarX(long curVal, long Total)
	{
		float percent = Total == 0L ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.x = FullOfPixelsIn960x640.x * percent;
		
		Refresh();
		
		return percent;
	}
	
	public virtual float RefreshBarY(long curVal, long Total)
	{
		float percent = Total == 0L ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.y = FullOfPixelsIn960x640.y * percent;
		
		Refresh();
		
		return percent;
	}
	
	public virtual float RefreshBarX(ulong curVal, ulong Total)
	{
		float percent = Total == 0UL ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.x = FullOfPixelsIn960x640.x * percent;
		
		Refresh();
		
		return percent;
	}
	
	public virtual float RefreshBarY(ulong curVal, ulong Total)
	{
		float percent = Total == 0UL ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.y = FullOfPixelsIn960x640.y * percent;
		
		Refresh();
		
		return percent;
	}
	
	// for health unit
	public void RefreshBarX(int curVal, int Total)
	{
		float percent = Total == 0 ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.x = FullOfPixelsIn960x640.x * percent;
		
		Refresh();
	}
	
	public float RefreshBarY(int curVal, int Total)
	{
		float percent = Total == 0 ? 1f : (float)curVal / (float)Total;
		
		PixelsIn960x640.y = FullOfPixelsIn960x640.y * percent;
		
		Refresh();
		
		return percent;
	}
	
	public void RefreshBarX(float curVal, float Total)
	{
		// Float totals use FloatIsZero rather than == 0, so a near-zero Total also counts as full.
		float percent = TPMath.FloatIsZero(Total) ? 1f : curVal / Total;
		
		PixelsIn960x640.x = FullOfPixelsIn960x640.x * percent;
		
		Refresh();
	}
	
	public void RefreshBarY(float curVal, float Total)
	{
		float percent = TPMath.FloatIsZero(Total) ? 1f : curVal / Total;
		
		PixelsIn960x640.y = FullOfPixelsIn960x640.y * percent;
		Refresh();
	}
}
