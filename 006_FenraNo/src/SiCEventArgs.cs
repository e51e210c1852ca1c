/*
 * Event arguments that hold one value of type T, fixed once constructed.
 */
using System;

namespace FenraNo
{
    public class SiCEventArgs<T> : EventArgs
    {
        public SiCEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
