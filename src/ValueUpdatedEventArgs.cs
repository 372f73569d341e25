/*
 * Carries two strings with an event raised through ValueUpdatedEventHandler. Both are set once in
 * the constructor and can only be read afterwards.
 */
using System;

namespace OCADtransformer
{
    public delegate void ValueUpdatedEventHandler(object sender, ValueUpdatedEventArgs e);

    public class ValueUpdatedEventArgs : EventArgs
    {
        private string newValue1;
        private string newValue2;
        public ValueUpdatedEventArgs(string newValue1, string newValue2)
        {
            this.newValue1 = newValue1;
            this.newValue2 = newValue2;
        }
        public string NewValue1
        {
            get { return newValue1; }
        }
        public string NewValue2
        {
            get { return newValue2; }
        }
    }
}
