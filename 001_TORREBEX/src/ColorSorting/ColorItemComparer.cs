#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using TORREBEX.WPF.Controls;

#endregion

namespace ColorSorting
{
    /// <summary>
    /// Class representing the algorithm used to sort System.Color objects
    /// </summary>
    internal class ColorItemComparer : IComparer
    {
        /// <summary>
        /// General comparison algorithm
        /// </summary>
        /// <param name="a">First item to compare</param>
        /// <param name="b">Second item to compare</param>
        /// <returns>-1 if the a object is less than the b object, 0 if they are equal, 
        /// 1 if the a object is greater than the b object</returns>
        public int Compare( object a, object b )
        {
            //null objects sort before all others
            if ( a == null || b == null ) 
                return ( a == null ? 0 : 1 ) - ( b == null ? 0 : 1 );

            // Throws InvalidCastException if either item is not a ColorItem.
            ColorItem aColor = ( ColorItem )a;
            ColorItem bColor = ( ColorItem )b;

            //items without a color sort before items with one
            if ( !aColor.Color.HasValue || !bColor.Color.HasValue )
                return ( aColor.Color.HasValue ? 1 : 0 ) - ( bColor.Color.HasValue ? 1 : 0 );

            // The WPF colour is copied into a System.Drawing.Color because that type supplies
            // GetHue, GetSaturation and GetBrightness.
            Color _a = System.Drawing.Color.FromArgb( ( int )aColor.Color.Value.A,
                                                        ( int )aColor.Color.Value.R,
                                                        ( int )aColor.Color.Value.G,
                                                        ( int )aColor.Color.Value.B );

            Color _b = System.Drawing.Color.FromArgb( ( int )bColor.Color.Value.A,
                                                        ( int )bColor.Color.Value.R,
                                                        ( int )bColor.Color.Value.G,
                                                        ( int )bColor.Color.Value.B );
            
            // Hue runs 0 to 360 degrees and is rounded to three places. Greys have hue 0, so they
            // sort beside pure red (255,0,0) and are split from it only by saturation.
            double aHue = Math.Round( _a.GetHue(), 3);
            double bHue = Math.Round( _b.GetHue(), 3);

            // Compare hue
            if ( aHue > bHue )
                return 1;
            else if ( aHue < bHue )
                return -1;
            else
            {
                // Saturation runs 0 to 1; grey (128,128,128) gives 0 and red gives 1, so grey
                // sorts first.
                double aSat = Math.Round( _a.GetSaturation(), 3);
                double bSat = Math.Round( _b.GetSaturation(), 3);

                //If hues equal, compare saturations
                if ( aSat > bSat )
                    return 1;
                else if ( aSat < bSat )
                    return -1;
                else
                {
                    // This brightness is HSL lightness, (max+min)/2, so pure red gives 0.5.
                    double aBri = Math.Round( _a.GetBrightness(), 3);
                    double bBri = Math.Round( _b.GetBrightness(), 3);

                    //If saturations equal, compare brightness
                    if ( aBri > bBri )
                        return 1;
                    else if ( aBri < bBri )
                        return -1;
                    else
                    {
                        // Alpha plays no part, so colours differing only in alpha compare equal.
                        return 0;
                    }
                }
            }
        } //eof method Compare

    } //eof class ColorItemComparer
} //eof namespace ColorSorting
