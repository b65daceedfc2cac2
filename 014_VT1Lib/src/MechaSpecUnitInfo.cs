/*
 * Describes one display unit: its name, mechanism type, calculation type, acceleration unit,
 * formula engine, digit count and scaling factor. The acceleration unit is kept only for
 * acceleration units and is stored as 0 otherwise. IsMatch applies the same masking to the values
 * it compares, so lookups by mechanism type, calculation type and acceleration unit ignore the
 * acceleration argument for every other calculation type. All fields are readonly and set once in
 * the constructor.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 保持する単位コードの内容
    /// </summary>
    public class MechaSpecUnitInfo : ILastError
    {
        /// <summary> 単位名称 </summary>
        public readonly string Name;
        /// <summary> 機種コード(1:リニア 2:ロータリ) </summary>
        public readonly MEC_TYPE Mecha;
        /// <summary> 計算方式 </summary>
        public readonly MEC_CALC Calc;
        /// <summary> 加速度ユニット </summary>
        public readonly int AccCalc;
        /// <summary> 計算式エンジン </summary>
        public readonly IMechaSpecCalc  Formula;
        /// <summary> 変換式の整数部桁数 </summary>
        public readonly int Digit;
        /// <summary> 1ユニットあたりの変換倍率 </summary>
        public readonly decimal Magnification;
        
        public MechaSpecUnitInfo(string name, MEC_TYPE mecha, MEC_CALC calc, int accCalc, IMechaSpecCalc formula, int digit, int decimalplace)
        {
            ClearError();

            this.Name = name;
            this.Mecha = mecha;
            this.Calc = calc;
            // Masking here and in IsMatch keeps the stored and the compared values in the same
            // form.
            this.AccCalc = AccUnitMask(accCalc, calc);
            this.Formula = formula;
            this.Digit = digit;
            // For example, decimalplace 3 gives 1 / 1000 = 0.001 per unit, and 0 gives 1.
            this.Magnification = decimal.One / (decimal)Math.Pow(10, decimalplace);    // 10^(-decimalplace) を計算
        }

        /// <summary> 加速度の指定以外を無視する </summary>
        protected virtual int AccUnitMask(int accunit, MEC_CALC calc)
        {
            // Any non-acceleration calculation type collapses the acceleration unit to 0, whatever
            // was passed in.
            if (calc != MEC_CALC.ACC) return 0;
            return accunit;
        }

        public virtual bool IsMatch(MechaSpecUnitInfo unit) 
        {
            return IsMatch(unit.Mecha, unit.Calc, unit.AccCalc);
        }
        public virtual bool IsMatch(MEC_TYPE mType, MEC_CALC mCalc, int accCalc)
        {
            // 加速度の指定以外を無視
            int rAccCalc = AccUnitMask(accCalc, mCalc);
            // A unit matches only when the mechanism type, the calculation type and the masked
            // acceleration unit are all equal. For example, two non-acceleration units of the same
            // type and calc match even when they were given different acctype values.
            return mType == Mecha && mCalc == Calc && rAccCalc == AccCalc;
        }
        
		// ILastErrorの実装
        public int LastError { get; protected set; }

        public virtual void ClearError()
        {
            LastError = 0;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x2AE0000;
        }

        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }
    }
}
