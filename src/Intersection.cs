/*
 * Decides whether two oriented boxes overlap with a separating-axis test. The center offset is
 * projected onto a candidate axis and compared with the sum of both boxes' projected half-sizes,
 * and any axis where it is larger proves the boxes apart. The three axes of each box are tried
 * first. The nine cross products pairing one axis from each box follow only when no pair of axes
 * is nearly parallel.
 */
using UnityEngine;

public static class Intersection
{
	/// <summary>
	/// Returns true when no separating axis is found, so boxes that merely touch (projection equal
	/// to the radius sum) count as overlapping. The radii are right only for unit-length, mutually
	/// perpendicular axes, and neither box is modified.
	/// </summary>
	public static bool TestBox3Box3(ref Box3 box0, ref Box3 box1)
    {
		// An absolute dot product above this marks two axes as parallel within float error; their
		// cross product would then be near zero and the edge tests below unreliable.
		float cutoff = 0.99999f;
		bool bAxisParallel = false;
		Vector3 A0 = box0.Axis0;
		Vector3 A1 = box0.Axis1;
		Vector3 A2 = box0.Axis2;
		Vector3 B0 = box1.Axis0;
		Vector3 B1 = box1.Axis1;
		Vector3 B2 = box1.Axis2;
		float fA0 = box0.Extents.x;
		float fA1 = box0.Extents.y;
		float fA2 = box0.Extents.z;
		float fB0 = box1.Extents.x;
		float fB1 = box1.Extents.y;
		float fB2 = box1.Extents.z;
		Vector3 kD = box1.Center - box0.Center;
		float A0dB0 = Vector3.Dot(A0,B0);
		float fAD0 = Mathf.Abs(A0dB0);
		if ( fAD0 > cutoff )
			bAxisParallel = true;
		
		float A0dB1 = Vector3.Dot(A0,B1);
		float fAD1 = Mathf.Abs(A0dB1);
		if ( fAD1 > cutoff )
			bAxisParallel = true;
		
		float A0dB2 = Vector3.Dot(A0,B2);
		float fAD2 = Mathf.Abs(A0dB2);
		if ( fAD2 > cutoff )
			bAxisParallel = true;
		
		float A0dD = Vector3.Dot(A0,kD);
		float fRSq = Mathf.Abs(A0dD);
		// Box1's half-size along A0 is its extents weighted by the absolute dots of its axes with
		// A0. Example: two aligned unit boxes give fR1 = 1 and fR01 = 2, so centers 3 apart on x
		// separate here.
		float fR1 = fB0*fAD0+fB1*fAD1+fB2*fAD2;
		float fR01 = fA0 + fR1;
		if ( fRSq > fR01 )
			return false;
		
		
		float A1dB0 = Vector3.Dot(A1,B0);
		float fAD10 = Mathf.Abs(A1dB0);
		if ( fAD10 > cutoff )
			bAxisParallel = true;
		
		float A1dB1 = Vector3.Dot(A1,B1);
		float fAD11 = Mathf.Abs(A1dB1);
		if ( fAD11 > cutoff )
			bAxisParallel = true;
		
		float A1dB2 = Vector3.Dot(A1,B2);
		float fAD12 = Mathf.Abs(A1dB2);
		if ( fAD12 > cutoff )
			bAxisParallel = true;
		
		float A1dD = Vector3.Dot(A1,kD);
		fRSq = Mathf.Abs(A1dD);
		fR1 = fB0*fAD10+fB1*fAD11+fB2*fAD12;
		float fR11 = fA1 + fR1;
		if ( fRSq > fR11 )
			return false;
		
		
		float A2dB0 = Vector3.Dot(A2,B0);
		float fAD20 = Mathf.Abs(A2dB0);
		if ( fAD20 > cutoff )
			bAxisParallel = true;
		
		float A2dB1 = Vector3.Dot(A2,B1);
		float fAD21 = Mathf.Abs(A2dB1);
		if ( fAD21 > cutoff )
			bAxisParallel = true;
		
		float A2dB2 = Vector3.Dot(A2,B2);
		float fAD22 = Mathf.Abs(A2dB2);
		if ( fAD22 > cutoff )
			bAxisParallel = true;
		
		float A2dD = Vector3.Dot(A2,kD);
		fRSq = Mathf.Abs(A2dD);
		fR1 = fB0*fAD20+fB1*fAD21+fB2*fAD22;
		float fR21 = fA2 + fR1;
		if ( fRSq > fR21 )
			return false;
		
		
		// The axes of box1 reuse the same absolute dot products, read by column instead of by row.
		float B0dD = Vector3.Dot(B0,kD);
		fRSq = Mathf.Abs(B0dD);
		fR1 = fA0*fAD0 + fA1*fAD10 + fA2*fAD20;
		float fR2 = fR1 + fB0;
		if ( fRSq > fR2 )
			return false;
		
		
		float B1dD = Vector3.Dot(B1,kD);
		fRSq = Mathf.Abs(B1dD);
		fR1 = fA0*fAD1 + fA1*fAD11 + fA2*fAD21;
		fR2 = fR1 + fB1;
		if ( fRSq > fR2 )
			return false;
		
		
		float B2dD = Vector3.Dot(B2,kD);
		fRSq = Mathf.Abs(B2dD);
		fR1 = fA0*fAD2 + fA1*fAD12 + fA2*fAD22;
		fR2 = fR1 + fB2;
		if ( fRSq > fR2 )
			return false;
		
		// With a near-parallel pair, the six face tests alone decide the result and the
		// cross-product axes are skipped.
		if ( bAxisParallel )
			return true;
		
		
		// Axis A0×B0 is expressed in box0's frame: D·(A0×B0) becomes A2dD·A1dB0 − A1dD·A2dB0, so
		// no cross product is built. The other eight pairs follow the same pattern.
		fRSq = Mathf.Abs(A2dD*A1dB0 - A1dD*A2dB0);
		float fR0 = fA1*fAD20 + fA2*fAD10;
		fR1 = fB1*fAD2 + fB2*fAD1;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A2dD*A1dB1 - A1dD*A2dB1);
		fR0 = fA1*fAD21 + fA2*fAD11;
		fR1 = fB0*fAD2 + fB2*fAD0;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A2dD*A1dB2 - A1dD*A2dB2);
		fR0 = fA1*fAD22 + fA2*fAD12;
		fR1 = fB0*fAD1 + fB1*fAD0;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A0dD*A2dB0 - A2dD*A0dB0);
		fR0 = fA0*fAD20 + fA2*fAD0;
		fR1 = fB1*fAD12 + fB2*fAD11;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A0dD*A2dB1 - A2dD*A0dB1);
		fR0 = fA0*fAD21 + fA2*fAD1;
		fR1 = fB0*fAD12 + fB2*fAD10;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A0dD*A2dB2 - A2dD*A0dB2);
		fR0 = fA0*fAD22 + fA2*fAD2;
		fR1 = fB0*fAD11 + fB1*fAD10;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A1dD*A0dB0 - A0dD*A1dB0);
		fR0 = fA0*fAD10 + fA1*fAD0;
		fR1 = fB1*fAD22 + fB2*fAD21;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A1dD*A0dB1 - A0dD*A1dB1);
		fR0 = fA0*fAD11 + fA1*fAD1;
		fR1 = fB0*fAD22 + fB2*fAD20;
		fR2 = fR0 + fR1;
		if ( fRSq > fR2 )
			return false;
		
		
		fRSq = Mathf.Abs(A1dD*A0dB2 - A0dD*A1dB2);
		fR0 = fA0*fAD12 + fA1*fAD2;
		fR1 = fB0*fAD21 + fB1*fAD20;
		fR2 = fR0 + fR1;
		
		return fRSq <= fR2;
		
	}
}
