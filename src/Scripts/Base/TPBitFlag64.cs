/*
 * Wraps a 64-bit mask with implicit conversions from and to integers and bool, so flag sets mix
 * freely with numeric constants. Serializable lets Unity store the bits.
 */
using UnityEngine;

[System.Serializable]
public struct TPBitFlag64
{
    public ulong bits;

    public TPBitFlag64(int value)
    {
        // A negative int sign-extends: -1 sets all 64 bits.
        this.bits = (ulong)value;
    }

    public TPBitFlag64(ulong value)
    {
        this.bits = value;
    }

    public TPBitFlag64(long value)
    {
        this.bits = (ulong)value;
    }

    public bool this[ulong mask]
    {
        // True only when every bit of mask is set, so a zero mask always reads true.
        get { return (this.bits & mask) == mask; }
        set
        {
            if (value)
            {
                this.bits |= mask;
            }
            else
            {
                // Clears exactly the bits in mask and keeps all others.
                this.bits &= ~mask;
            }
        }

    }

    public static TPBitFlag64 operator |(TPBitFlag64 left, TPBitFlag64 right)
    {
        return new TPBitFlag64(left.bits | right.bits);
    }

    public static TPBitFlag64 operator &(TPBitFlag64 left, TPBitFlag64 right)
    {
        return new TPBitFlag64(left.bits & right.bits);
    }

    public static implicit operator TPBitFlag64(int value)
    {
        return new TPBitFlag64(value);
    }

    public static implicit operator TPBitFlag64(ulong value)
    {
        return new TPBitFlag64(value);
    }

    public static implicit operator TPBitFlag64(long value)
    {
        return new TPBitFlag64(value);
    }

    public static implicit operator ulong(TPBitFlag64 value)
    {
        return value.bits;
    }

    public static implicit operator long(TPBitFlag64 value)
    {
        return (long)value.bits;
    }

    public static implicit operator bool(TPBitFlag64 value)
    {
        // Any set bit makes the value true.
        return (value.bits != 0);
    }
}
