/*
 * Tracks whether an INotifyPropertyChanged object has been edited, by hooking its PropertyChanged
 * event and the CollectionChanged event of each collection-typed property that carries
 * MonitoringChangesAttribute. The first relevant change sets HasModified, which raises the static
 * StateChanged event, and CommitSensing clears it again. Sensing can be switched off for one
 * instance through IsSensitive, or for every sensor at once through the static IsActive flag,
 * which Activate and Deactivate drive with a counter. InsensitiveContext wraps either kind of
 * switch-off in a using scope and restores the earlier state on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// プロパティの変更監視に使用する属性
    /// </summary>
    /// <remarks>
    /// プロパティの変更を監視する場合はこの属性を付与しなくてはならない。
    /// </remarks>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MonitoringChangesAttribute : Attribute
    { }

    /// <summary>
    /// オブジェクトの変更を観察する機能を実装する
    /// </summary>
    public sealed class AlterationSensor
    {
        private INotifyPropertyChanged monitoringTarget;
        /// <summary>
        /// Deferred LINQ query, so the reflection and attribute filter run again each time it is
        /// enumerated, including on every PropertyChanged event.
        /// </summary>
        private IEnumerable<PropertyInfo> monitoredProperties;
        private bool hasModified;
        /// <summary>
        /// Counter behind IsActive. It starts at 1 (active). Deactivate lowers it and clears
        /// IsActive on reaching 0, and Activate raises it and sets IsActive when leaving 0. For
        /// example, two Deactivate calls from 1 stop at 0, and a single Activate then brings it
        /// back to 1 and re-enables sensing.
        /// </summary>
        private static uint activationCount = 1;

        public bool IsSensitive { get; set; }

        /// <summary>
        /// モデルに変更が発生したかを表す値を取得する
        /// </summary>
        public bool HasModified
        {
            get { return hasModified; }
            private set
            {
                if (hasModified != value)
                {
                    hasModified = value;
                    StateChanged(value);
                }
            }
        }

        /// <summary>
        /// Each read creates a context that switches sensing off for every sensor. Sensing stays
        /// off until that context is disposed, typically at the end of a using block.
        /// </summary>
        public static InsensitiveContext InactiveZone
        {
            get { return new InsensitiveContext(null); }
        }

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check. Because it is
        /// static, it reports transitions from every sensor instance alike.
        /// </summary>
        public static event Action<bool> StateChanged = _ => { };

        static AlterationSensor()
        {
            IsActive = true;
            activationCount = 1;
        }

        /// <summary>
        /// 監視を有効化状態にする
        /// </summary>
        public static void Activate()
        {
            if (activationCount++ == 0)
                IsActive = true;
        }

        /// <summary>
        /// 監視を無効化状態にする
        /// </summary>
        public static void Deactivate()
        {
            if (activationCount > 0 && --activationCount == 0)
                IsActive = false;
        }

        /// <summary>
        /// ホルダーが監視を有効化状態かどうかを取得する
        /// </summary>
        public static bool IsActive { get; private set; }

        /// <summary>
        /// <see cref="AlterationSensor"/>クラスのインスタンスを生成する。
        /// </summary>
        public AlterationSensor()
        { }

        /// <summary>
        /// <see cref="AlterationSensor"/>クラスのインスタンスを生成する。監視もすぐ開始する。
        /// </summary>
        public AlterationSensor(INotifyPropertyChanged monitoringTarget)
        {
            ActivateFor(monitoringTarget);
        }

        /// <summary>
        /// 監視を有効化する
        /// </summary>
        public void ActivateFor(INotifyPropertyChanged monitoringTarget)
        {
            // A sensor binds to at most one target: once monitoringTarget is set, later calls
            // return without doing anything.
            if (monitoringTarget == null || this.monitoringTarget != null)
                return;

            try
            {
                monitoredProperties = monitoringTarget
                    .GetType().GetProperties()
                    .Where(item => item.GetCustomAttributes(typeof(MonitoringChangesAttribute), false).Any());

                // When no property is marked, no handler is attached and IsSensitive is left as it
                // was. The target is still recorded below, so later ActivateFor calls on this
                // sensor do nothing.
                if (monitoredProperties.Any())
                {
                    IsSensitive = true;
                    monitoringTarget.PropertyChanged += AlterationSensor_PropertyChanged;

                    // Only the collection instance each marked property holds at this moment is
                    // subscribed, and a null value is skipped.
                    foreach (var one in monitoredProperties.Where(property => property.PropertyType.GetInterface("INotifyCollectionChanged") != null))
                    {
                        var value = one.GetValue(monitoringTarget, null);
                        if (value == null)
                            continue;
                        one.PropertyType
                            .GetEvent("CollectionChanged", BindingFlags.Public | BindingFlags.Instance)
                            .AddEventHandler(value, new NotifyCollectionChangedEventHandler(AlterationSensor_CollectionChanged));
                    }
                }

                this.monitoringTarget = monitoringTarget;
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog(e);
                throw;
            }
        }

        /// <summary>
        /// This method makes HasModified property false.
        /// </summary>
        public void CommitSensing()
        {
            HasModified = false;
        }

        public static void NotifyStateChanged(bool hasModified)
        {
            StateChanged(hasModified);
        }

        private void AlterationSensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Once HasModified is true the remaining checks are skipped, so nothing more is
            // evaluated until CommitSensing resets it.
            if (!HasModified
                && IsActive
                && IsSensitive
                && monitoredProperties.Any(item => item.Name == e.PropertyName))
            {
                HasModified = true;
            }
        }

        private void AlterationSensor_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!HasModified
                && IsActive
                && IsSensitive
                && (e.Action == NotifyCollectionChangedAction.Add
                    || e.Action == NotifyCollectionChangedAction.Remove
                    || e.Action == NotifyCollectionChangedAction.Move))
            {
                HasModified = true;
            }
        }
    }

    public class InsensitiveContext : IDisposable
    {
        private AlterationSensor sensor;

        /// <summary>
        /// True when suppression was already in effect at construction. Dispose then leaves the
        /// state alone instead of re-enabling something this context did not turn off.
        /// </summary>
        private bool enoughAlready;

        public InsensitiveContext(AlterationSensor sensor)
        {
            if (sensor == null)
            {
                if (AlterationSensor.IsActive)
                    AlterationSensor.Deactivate();
                else
                    enoughAlready = true;
            }
            else
            {
                this.sensor = sensor;
                if (sensor.IsSensitive)
                    sensor.IsSensitive = false;
                else
                    enoughAlready = true;
            }
        }

        public void Dispose()
        {
            if (sensor == null)
            {
                if (!enoughAlready)
                    AlterationSensor.Activate();
            }
            else
            {
                if (!enoughAlready)
                    sensor.IsSensitive = true;

                sensor = null;
            }
        }
    }
}
