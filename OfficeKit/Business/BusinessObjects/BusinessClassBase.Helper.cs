/*
 * Supplies lookup tables used while emitting IL for generated business classes, plus an attribute
 * that records each generated property's position. The generated getters read the position's
 * column, and GetPropertyName uses the same position to find the property's name.
 */
using System;
using System.Collections;
using System.Reflection.Emit;

namespace IxvoTia.OfficeKit.Business.BusinessObjects
{
    public partial class BusinessClassBase
    {
        /// <summary>
        /// Helpder Class for better instruction code generation
        /// </summary>
        sealed class ILHelper
        {
            /// <summary>
            /// Maps primitive value types to the ldind opcode that loads that type from an address.
            /// Generated getters emit it right after Unbox and fall back to Ldobj for types not
            /// listed here, such as decimal or DateTime.
            /// </summary>
            internal Hashtable mTypeHash;
            /// <summary>
            /// Maps the integers -1 through 8 to the short ldc.i4 opcode forms.
            /// </summary>
            internal Hashtable mShortIntHash;

            internal ILHelper()
            {
                mTypeHash = new Hashtable();
                mTypeHash[typeof(sbyte)] = OpCodes.Ldind_I1;
                mTypeHash[typeof(byte)] = OpCodes.Ldind_U1;
                mTypeHash[typeof(char)] = OpCodes.Ldind_U2;
                mTypeHash[typeof(short)] = OpCodes.Ldind_I2;
                mTypeHash[typeof(ushort)] = OpCodes.Ldind_U2;
                mTypeHash[typeof(int)] = OpCodes.Ldind_I4;
                mTypeHash[typeof(uint)] = OpCodes.Ldind_U4;
                mTypeHash[typeof(long)] = OpCodes.Ldind_I8;
                mTypeHash[typeof(ulong)] = OpCodes.Ldind_I8;
                mTypeHash[typeof(bool)] = OpCodes.Ldind_I1;
                mTypeHash[typeof(double)] = OpCodes.Ldind_R8;
                mTypeHash[typeof(float)] = OpCodes.Ldind_R4;

                mShortIntHash = new Hashtable();
                mShortIntHash[-1] = OpCodes.Ldc_I4_M1;
                mShortIntHash[0] = OpCodes.Ldc_I4_0;
                mShortIntHash[1] = OpCodes.Ldc_I4_1;
                mShortIntHash[2] = OpCodes.Ldc_I4_2;
                mShortIntHash[3] = OpCodes.Ldc_I4_3;
                mShortIntHash[4] = OpCodes.Ldc_I4_4;
                mShortIntHash[5] = OpCodes.Ldc_I4_5;
                mShortIntHash[6] = OpCodes.Ldc_I4_6;
                mShortIntHash[7] = OpCodes.Ldc_I4_7;
                mShortIntHash[8] = OpCodes.Ldc_I4_8;
            }
        }

        /// <summary>
        /// Position of a generated property, equal to the ordinal of the column it belongs to.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public sealed class BusinessPropertySortingIndexAttribute : BusinessAttribute
        {
            /// <summary>
            /// Generated properties receive the ordinal of their column here.
            /// </summary>
            private int _Position;

            public BusinessPropertySortingIndexAttribute(int Position)
            {
                _Position = Position;
            }

            /// <summary>
            /// GetPropertyName uses this value as an index into its name list, which lines up
            /// PropertyChanged names with column ordinals.
            /// </summary>
            public int Position
            {
                get { return _Position; }
            }
        }

    }
}
