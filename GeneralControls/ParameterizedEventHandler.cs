/*
 * Defines a generic event delegate and its argument class, which holds one value of type T, set
 * only by the constructor and read through Parameter.
 */
using System;

namespace Veltelio.Postprocessor.Controls.GeneralControls
{
    public delegate void ParameterizedEventHandler<T>(object sender, uicParameterizedEventArgs<T> e);

    /// <summary>
    /// Event arguments that hand one parameter through
    /// </summary>
    public class uicParameterizedEventArgs<T> : EventArgs
    {
        private T m_parameter;

        public uicParameterizedEventArgs(T a_parameter)
        {
            m_parameter = a_parameter;
        }

        public T Parameter
        {
            get { return m_parameter; }
        }
    }
}
