/*
 * A plain value type of public fields describing a named variable or coefficient, its addresses
 * and its originator; assignment copies every field.
 */
using System;

namespace WeldeLin
{
    public struct CoefficientProperties
    {
        public String VarOrCoeffName;
        public String VarOrCoeffName_Hash;
        public int AssignedAddress;
        public String OriginatorName;
        public int OriginatorIndex;
        /// <summary>
        /// The start and stop addresses are unsigned, unlike the signed AssignedAddress.
        /// </summary>
        public uint startAddress;
        public uint stopAddress;
        public string type;
        public string IC;
        public string sIndex;
    } 
}
