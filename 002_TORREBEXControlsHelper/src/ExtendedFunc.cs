/*
 * Extension helpers that return a value cast to T; the first overload returns the receiver itself,
 * while the second first tries a SkinManager.Skin lookup by key and attribute.
 */
using System;
using System.Windows.Forms;

namespace TORREBEX.Controls.Helper
{
    public static class ExtendedFunc
    {
        public static T GetValue<T>(this object obj,string key)
        {
            object value = null;
            if (value == null)
            {
                value = obj;
            }
            return (T)value;
        }

        public static T GetValue<T>(this object obj, string key,string att) 
        {
           object value = null;
            try
            {
              value= SkinManager.Skin[key, att];
            }
            catch (Exception)
            {
               value  = null;
            }
           if (value == null)
           {
               value =   obj;
           }
           return (T)value;
        }
    }
}
