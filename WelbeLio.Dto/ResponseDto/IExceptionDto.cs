/*
 * Error record contract holding a numeric code, a related id, a message and a timestamp.
 */
using System;

namespace WelbeLio.Dto.ResponseDto
{
    public interface IExceptionDto
    {
        int Code { get; set; }
        string RelatedId { get; set; }
        string Message { get; set; }
        DateTime DateTime { get; set; }
    }
}
