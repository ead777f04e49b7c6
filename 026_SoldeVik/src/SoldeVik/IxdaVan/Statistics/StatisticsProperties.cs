/*
 * Keeps one StatisticsProperty per StatisticsPropertyType in a concurrent dictionary, with a
 * collection-wide State that gates changes. GetProperty creates missing entries through
 * StatisticsPropertyFactory only while State is ReadWrite, and RemoveProperty is allowed only then
 * too. Commit and Write set State to ReadOnly or Write and pass the same call on to every held
 * property, after which lookups of missing types and removals throw. Clone fills a new instance
 * from this one's entries, and RemoveWrittenProperties drops entries whose own State is Write.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// statistics 属性类
    /// </summary>
    public sealed class StatisticsProperties
    {
        /// <summary>
        /// Only Commit and Write set this; it starts at the enum's default value, which a Clone
        /// result also gets instead of this instance's State.
        /// </summary>
        public StatusKind State { get; private set; }

        /// <summary>
        /// object 属性集合
        /// </summary>
        private readonly ConcurrentDictionary<StatisticsPropertyType, StatisticsProperty> _Properties = new ConcurrentDictionary<StatisticsPropertyType, StatisticsProperty>();
       
        /// <summary>
        /// 获取指定属性
        /// </summary>
        /// <param name="propertyType">属性类型</param>
        /// <returns>对象属性</returns>
        public StatisticsProperty GetProperty(StatisticsPropertyType propertyType)
        {
            StatisticsProperty property;
            // An existing entry is returned in any State; only a miss depends on ReadWrite.
            if (!_Properties.TryGetValue(propertyType, out property))
            {
                // 只读状态下不允许发起缺失的 Property 读请求
                if (State == StatusKind.ReadWrite)
                    _Properties.TryAdd(propertyType, property = StatisticsPropertyFactory.Create(propertyType));
                else
                    throw new InvalidOperationException(Strings.FeatureExceptionPropertiesCanNotSetWhenReadOnly);
            }
            return property;
        }

        /// <summary>
        /// 获取全部属性
        /// </summary>
        /// <returns>属性字典</returns>
        public IReadOnlyDictionary<StatisticsPropertyType, StatisticsProperty> GetProperties()
        {
            // The wrapper reads the live dictionary, so later additions and removals show through
            // it, while callers cannot change it.
            return new ReadOnlyDictionary<StatisticsPropertyType, StatisticsProperty>(_Properties);
        }

        /// <summary>
        /// 提交属性
        /// </summary>
        public void Commit()
        {
            State = StatusKind.ReadOnly;
            // State changes before the loop, so a GetProperty miss during the commit already
            // throws.
            foreach (var property in _Properties.Values)
            {
                property.Commit();
            }
        }

        /// <summary>
        /// 写入属性
        /// </summary>
        public void Write()
        {
            State = StatusKind.Write;
            foreach (var property in _Properties.Values)
            {
                property.Write();
            }
        }

        /// <summary>
        /// 克隆属性
        /// </summary>
        /// <returns>新属性</returns>
        public StatisticsProperties Clone()
        {
            var clone = new StatisticsProperties();
            foreach (var prop in _Properties)
            {
                // Keys are reused; each value goes through its own Clone.
                clone._Properties.TryAdd(prop.Key, prop.Value.Clone());
            }

            return clone;
        }

        /// <summary>
        /// 移除指定属性
        /// </summary>
        /// <param name="propertyType">属性类型</param>
        public void RemoveProperty(StatisticsPropertyType propertyType)
        {
            if (State != StatusKind.ReadWrite)
                throw new InvalidOperationException(Strings.FeatureExceptionCannotRemovePropertyNotCommited);
            StatisticsProperty property;
            _Properties.TryRemove(propertyType, out property);
        }

        /// <summary>
        /// 移除已经写入的属性
        /// </summary>
        public void RemoveWrittenProperties()
        {
            // ToArray collects the matching keys first, so the removals happen after the Where
            // over the dictionary has finished.
            foreach (var key in _Properties.Where(kv => kv.Value.State == StatusKind.Write).Select(kv => kv.Key).ToArray())
            {
                StatisticsProperty property;
                _Properties.TryRemove(key, out property);
            }
        }
    }
}
