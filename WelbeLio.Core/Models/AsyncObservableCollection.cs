using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace WelbeLio.Core.Models
{
	/// <summary>
	/// Change events are raised through the SynchronizationContext that was current when the
	/// instance was built. The field initializer captures it for both constructors, so create
	/// instances on the thread that must receive the events.
	/// </summary>
	public class AsyncObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// 初始化一个此类的<see cref="AsyncObservableCollection{T}"/>类的实例, 
		/// 它会在构造函数中获得一个当前线程的SynchronizationContext保存为同步上下文,
		/// 设置集合更改通知是否应通过 <see cref="SynchronizationContext"/> 进行调度。
		/// </summary>
		public AsyncObservableCollection()
		{
		}
		/// <summary>
		/// 使用包含指定集合的元素初始化此类的<see cref="AsyncObservableCollection{T}"/>类的实例
		/// , 并保存一个当前线程的SynchronizationContext实例.
		/// </summary>
		public AsyncObservableCollection(IEnumerable<T> list) : base(list)
		{
		}

		#region 构造函数
		/// <summary>
		/// 当前操作之下线程的同步上下文
		/// </summary>
		private SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        #endregion

        #region 重写的属性改变和集合改变事件
        /// <summary>
        /// 集合改变的实现方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// With the same context the event is raised at once. Otherwise Post queues it, so
			// handlers run after this call has returned and may see later changes.
			if (SynchronizationContext.Current == _synchronizationContext)
			{
				// Execute the CollectionChanged event on the current thread
				RaiseCollectionChanged(e);
			}
			else
			{
				// Post the CollectionChanged event on the creator thread
				_synchronizationContext.Post(RaiseCollectionChanged, e);
			}
		}

		/// <summary>
		/// 集合改变方法实现的具体执行
		/// </summary>
		/// <param name="param"></param>
		private void RaiseCollectionChanged(object param)
		{
			try
			{
				base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
			}
			catch (Exception)
			{
				//错误
			}

		}

		/// <summary>
		/// 重写属性改变的实现
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Property changes follow the same rule as collection changes, so Count and the
			// indexer notifications arrive on the captured context too.
			if (SynchronizationContext.Current == _synchronizationContext)
			{
				// Execute the PropertyChanged event on the current thread
				RaisePropertyChanged(e);
			}
			else
			{
				// Post the PropertyChanged event on the creator thread
				_synchronizationContext.Post(RaisePropertyChanged, e);
			}
		}

        #endregion

		/// <summary>
		/// 属性改变方法的具体实现
		/// </summary>
		/// <param name="param"></param>
		private void RaisePropertyChanged(object param)
		{
			base.OnPropertyChanged((PropertyChangedEventArgs)param);
		}
    }
}
