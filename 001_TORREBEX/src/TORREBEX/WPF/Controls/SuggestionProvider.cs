/*
 * Adapts a function from filter text to a sequence of suggestions into an ISuggestionProvider. The
 * constructor rejects null, and GetSuggestions passes the filter straight to the function.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORREBEX.WPF.Controls
{
    public class SuggestionProvider : ISuggestionProvider
    {
        private Func<string, IEnumerable> _delegate;

        public SuggestionProvider(Func<string, IEnumerable> method)
        {
            if (null == method) { throw new ArgumentNullException("SuggestionProvider.ctor(method)"); }
            this._delegate = method;
        }

        public IEnumerable GetSuggestions(string filter)
        {
            return this._delegate(filter);
        }
    }
}
