/*
 * Carries an exception along with a file name and a model of type T.
 */
using System;

namespace Common.Core.Interfaces {
	public interface IPropagateExceptionEventArgs<T> {
		string FileName { get; set; }
		Exception Exception { get; set; }
		T Model { get; set; }
	}
}
