/*
 * Declares a callback that receives a property's old and new values, untyped.
 */
using System;

namespace IxroVo
{
    public delegate void PropertyEventHandler (Object oldValue, Object newValue) ;
}
