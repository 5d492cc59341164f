/*
 * Error-record repository that uses only the inherited base operations.
 */
using WelbeLio.Entity.System;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.System
{
    public interface IErrorRepository : IBaseRepository<ErrorEntity>
    {
    }
}
