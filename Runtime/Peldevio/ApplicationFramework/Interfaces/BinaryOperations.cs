using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Different kinds of arithmetic
    /// </summary>
    public enum BinaryOperations
    {
        /// <summary>
        /// Addition
        /// </summary>
        Addition = 0,

        /// <summary>
        /// Subtraction
        /// </summary>
        Subtraction = 1,

        /// <summary>
        /// Division
        /// </summary>
        Division = 2,

        /// <summary>
        /// Multiplication
        /// </summary>
        Multiplication = 3,

        /// <summary>
        /// Less than comparison
        /// </summary>
        LesserThan = 4,

        /// <summary>
        /// Greater than comparison
        /// </summary>
        GreaterThan = 5,

        /// <summary>
        /// Bitwise OR operation on two Int64 values
        /// </summary>
        BitwiseOr = 6,

        /// <summary>
        /// Bitwise AND operation on two Int64 values
        /// </summary>
        BitwiseAnd = 7,

        /// <summary>
        /// Bitwise XOR operation on two Int64 values
        /// </summary>
        BitwiseXOr = 8,

        /// <summary>
        /// Bit shift left
        /// </summary>
        ShiftLeft = 9,

        /// <summary>
        /// Bit shift right
        /// </summary>
        ShiftRight = 10,
        
    }
}
