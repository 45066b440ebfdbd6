/*
 * Event data for a changed operand name, held both as ChangedOperand and as the first item of
 * ChangedOperands. Setting ChangedOperand later leaves the list as it was.
 */
namespace VELRELIN.ICore.EvtArgs
{
    using System;
    using System.Collections.Generic;

    public class OperandEventArgs : EventArgs
    {
        private List<String> ops = new List<String>();
        private String op = String.Empty;
        public String ChangedOperand
        {
            get
            {
                return this.op;
            }

            set
            {
                this.op = value;
            }
        }

        public List<String> ChangedOperands { get { return ops; } }
        public OperandEventArgs(String OperandName)
        {
            this.ChangedOperand = OperandName;
            this.ChangedOperands.Add(OperandName);
        }
    }
}
