/*
 * Shared filter vocabulary: an enum of frequency-array spacings, an enum of filter kinds, and a
 * holder for a frequency response as two double arrays.
 */
using System.Numerics;
using MathNet.Numerics;


namespace Functions
{
    public enum wArrayType
    {
        logarithmic,
        linear,
        exponential,
        octave
    }

    public enum FilterTypes
    {
        PK,
        LSQ,
        HSQ,
        LP,
        HP,
        ButterworthLP,
        ButterworthHP,
        BesselLP,
        BesselHP,
        ChebyshevLP,
        ChebyshevHP,
        FirstOrdLP,
        FirstOrdHP,
        /// <summary>
        /// Members count up from PK as zero, so FirstOrdHP is also 12; IIR and FirstOrdHP therefore
        /// compare equal.
        /// </summary>
        IIR = 12,
        /// <summary>
        /// The jump to 17 leaves 13 through 16 unnamed; the following members count on to 24.
        /// </summary>
        LinkwitzRileyLP12 = 17,
        LinkwitzRileyLP24,
        LinkwitzRileyLP36,
        LinkwitzRileyLP48,
        LinkwitzRileyHP12,
        LinkwitzRileyHP24,
        LinkwitzRileyHP36,
        LinkwitzRileyHP48
    }

    public class FreqResponse
    {
        public double[] freqr;
        public double[] dBsplr;
    }
}
