/*
 * An IDisposable whose Dispose does nothing, for use where one is required.
 */
using System;

namespace pelletro {
    internal struct EmptyDisposable : IDisposable {
        public void Dispose() {
        }
    }
}
