/*
 * Repository base for tables holding one row per car. A subclass passes a selector for the
 * car-number column; that selector is kept as an expression to build SQL filters and compiled once
 * to read the car number from an entity in memory. Reads and updates then address a row by its car
 * number instead of its primary key.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.IRepository.Base;

namespace WelbeLio.Repository.Base
{
    /// <summary>
    /// 每车一行的配置表的仓储: 子类给出实体的车辆编号(CarId)列
    /// </summary>
    public abstract class CarConfigRepository<TEntity> : BaseRepository<TEntity>, ICarConfigRepository<TEntity> where TEntity : class, new()
    {
        /// <summary>
        /// Kept as an expression tree so WhereCarId can build a filter that SqlSugar turns into
        /// SQL.
        /// </summary>
        private readonly Expression<Func<TEntity, int>> _carId;
        /// <summary>
        /// Compiled once in the constructor and used to read the car number of an entity before an
        /// update.
        /// </summary>
        private readonly Func<TEntity, int> _carIdOf;

        protected CarConfigRepository(SqlSugarClient db, Expression<Func<TEntity, int>> carId) : base(db)
        {
            _carId = carId;
            _carIdOf = carId.Compile();
        }

        public Task<List<TEntity>> GetConfigsAsync()
        {
            return QueryAsync();
        }

        public Task<TEntity> GetConfigAsync(int carId)
        {
            return QuerySingleAsync(WhereCarId(carId));
        }

        public Task<bool> InsertConfigAsync(TEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<bool> UpdateConfigAsync(TEntity entity)
        {
            // An entity whose CarId is 3 overwrites the row whose CarId is 3; false when that car
            // has no row.
            return UpdateByAsync(entity, WhereCarId(_carIdOf(entity)));
        }

        /// <summary>
        /// 该车那一行的条件: CarId == carId
        /// </summary>
        private Expression<Func<TEntity, bool>> WhereCarId(int carId)
        {
            // Reuses the selector's body and parameter: for carId 5 with selector x => x.CarId the
            // result is x => x.CarId == 5.
            return Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(_carId.Body, Expression.Constant(carId)), _carId.Parameters);
        }
    }
}
