/*
 * An application exception that also keeps its message in a private field for GetError to return;
 * the parameterless constructor leaves that field null.
 */
using System;
using UnityEngine;

public class CustomException : ApplicationException
{
    private string error;
    private Exception innerException;

    public CustomException() { }

    public CustomException(string msg, Exception innerException) : base(msg, innerException) {
        this.error = msg;
        this.innerException = innerException;
    }

    public CustomException(string msg) : base(msg) {
        this.error = msg;
    }

    public string GetError() {
        return error;
    }


}
