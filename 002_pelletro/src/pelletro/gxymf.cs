using System;

namespace pelletro {
	class gxymf : Exception {
		public gxymf() : base() { }
		public gxymf( string message) : base( message) { }
		public gxymf( string message, Exception innerException) : base( message, innerException) { }
	}
}
