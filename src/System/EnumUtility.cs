/*
 * Bit-flag helpers on int, plus generic enum wrappers that box a value to turn it into an int and
 * back.
 */
namespace System
{
    public static class EnumUtility
    {
        public static bool hasFlag( int _iEnum, int _iFlag )
        {
            // True only if every bit of _iFlag is set, so a flag of 0 always passes.
            return ( _iEnum & _iFlag ) == _iFlag;
        }

        public static int setFlag( int _iEnum, int _iFlag )
        {
            return _iEnum | _iFlag;
        }

        public static int unsetFlag( int _iEnum, int _iFlag )
        {
            return _iEnum & ~_iFlag;
        }

        public static bool hasFlags( int _iMask, int _iEnum, int _iFlags )
        {
            // Compares only the masked bits: mask 0110, enum 0101 and flags 0100 give 0100 on both
            // sides, so the result is true.
            return ( _iMask & _iEnum ) == ( _iMask & _iFlags );
        }

        public static bool hasFlag<TEnum>( this TEnum _enum, TEnum _flag ) where TEnum : struct
        {
            // Unboxing to int works only for enums whose underlying type is int; any other
            // underlying type throws InvalidCastException.
            int iEnum = (int)(object)_enum;
            int iFlag = (int)(object)_flag;

            return EnumUtility.hasFlag( iEnum, iFlag );
        }

        public static void setFlag<TEnum>( ref TEnum _enum, TEnum _flag ) where TEnum : struct
        {
            int iEnum = (int)(object)_enum;
            int iFlag = (int)(object)_flag;

            iEnum = EnumUtility.setFlag( iEnum, iFlag );
            // The result is boxed and unboxed back into the enum type and written through ref.
            _enum = (TEnum)(object)iEnum;
        }

        public static void unsetFlag<TEnum>( ref TEnum _enum, TEnum _flag ) where TEnum : struct
        {
            int iEnum = (int)(object)_enum;
            int iFlag = (int)(object)_flag;

            iEnum = EnumUtility.unsetFlag( iEnum, iFlag );
            _enum = (TEnum)(object)iEnum;
        }

        public static bool hasFlags<TEnum>( this TEnum _mask, TEnum _enum, TEnum _flags ) where TEnum : struct
        {
            int iEnum = (int)(object)_enum;
            int iFlags = (int)(object)_flags;
            int iMask = (int)(object)_mask;

            return EnumUtility.hasFlags( iMask, iEnum, iFlags );
        }
    }
}
