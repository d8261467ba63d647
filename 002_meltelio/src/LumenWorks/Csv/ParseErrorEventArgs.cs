/*
 * Carries a malformed-CSV error to parse error event handlers along with an action they may
 * change. The error is fixed at construction, while Action stays writable.
 */
namespace LumenWorks.Csv
{
    using System;

    public class ParseErrorEventArgs : EventArgs
    {
        // Fields
        private MalformedCsvException _error;
        private ParseErrorAction _action;

        // Methods
        public ParseErrorEventArgs(MalformedCsvException error, ParseErrorAction defaultAction)
        {
            this._error = error;
            // Action starts at the caller's default, so a handler that never sets it leaves that
            // default in place.
            this._action = defaultAction;
        }

        // Properties
        public MalformedCsvException Error
        {
            get
            {
                return this._error;
            }
        }

        public ParseErrorAction Action
        {
            get
            {
                return this._action;
            }
            set
            {
                this._action = value;
            }
        }
    }

}
