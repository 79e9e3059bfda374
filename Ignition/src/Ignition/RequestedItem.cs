/*
 * Plain data holders for register read and write requests. Each class only stores what its
 * constructor receives: a function code, a register address, counts or values, and an integer item
 * code. No method here sends or interprets them.
 */
using System;

namespace Ignition
{
    public class RequestedItem
    {
        public byte FunctionCode;
        public ushort StartingAddress;
        public ushort Quantity;
        public int ItemNameCode;
        
        public RequestedItem(byte functionCode, ushort startingAddress, ushort quantity, int itemNameCode)
        {
            FunctionCode = functionCode;
            StartingAddress = startingAddress;
            Quantity = quantity;
            ItemNameCode = itemNameCode;
        }
    }

    public class WrittenItem
    {
        public byte FunctionCode;
        public ushort RegisterAddress;
        public ushort RegisterValue;
        public short shortRegisterValue;
        public int ItemNameCode;
        /// <summary>
        /// Neither constructor sets DataArray or UDataArray, so both stay null unless assigned
        /// after construction.
        /// </summary>
        public byte[] DataArray;
        public UInt16[] UDataArray;

        public WrittenItem(byte functionCode, ushort registerAddress, ushort registerValue, int itemNameCode)
        {
            FunctionCode = functionCode;
            RegisterAddress = registerAddress;
            RegisterValue = registerValue;
            ItemNameCode = itemNameCode;
        }

        /// <summary>
        /// Stores the value only in shortRegisterValue and leaves RegisterValue at 0, while the
        /// ushort overload does the reverse. Callers must read the field that matches the overload
        /// used. A constant argument such as 5 fits both overloads, and C# picks this short one.
        /// </summary>
        public WrittenItem(byte functionCode, ushort registerAddress, short registerValue, int itemNameCode)
        {
            FunctionCode = functionCode;
            RegisterAddress = registerAddress;
            shortRegisterValue = registerValue;
            ItemNameCode = itemNameCode;
        }
    }

    /// <summary>
    /// 定制的modbus请求，用于更加灵活的符合协议的请求，而不是简单的几个function code
    /// </summary>
    public class CustomisedRequestItem
    {
        public ushort StartingAddress;
        public ushort Quantity;
        
        public CustomisedRequestItem( ushort startingAddress, ushort quantity)
        {
            StartingAddress = startingAddress;
            Quantity = quantity;
        }
    }

    /// <summary>
    /// 请求参数值和高值有效的项，用于快速转换模式参数发送和菜单发送
    /// </summary>
    public class ParamRequestItem
    {
        public ushort RegID;
        public ushort Quantity;
        public byte FunctionCode;
        public int ItemNameCode;
        public int AutoIncrement;
        public ushort StartValue;
        public ushort EndValue;
        public int Step;
        public bool IsdecrementMode = false;

        /// <summary>
        /// quantity defaults to 1 when omitted. IsdecrementMode is not a parameter, so it stays
        /// false unless set afterwards.
        /// </summary>
        public ParamRequestItem(ushort regid, byte functionCode, int itemNameCode, int autoIncrement, ushort startValue, ushort endValue, int step, ushort quantity = 1)
        {
            RegID = regid;
            Quantity = quantity;
            FunctionCode = functionCode;
            ItemNameCode = itemNameCode;
            AutoIncrement = autoIncrement;
            StartValue = startValue;
            EndValue = endValue;
            Step = step;
        }
    }
}
