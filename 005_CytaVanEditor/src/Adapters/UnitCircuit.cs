/*
 * Base view model for one unit row of a scene, holding the parent scene and the unit's data. It
 * tracks row selection, a targeting flag and a targeting lock that is shared by the valid units of
 * the scene's selected group. It moves a unit between groups when GroupId is assigned. Each
 * instance gets an increasing CreationIndex and a creation time, and exposes commands that ask the
 * parent scene to insert a text vocal above or below it, or to remove it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;

using CytaVan.Editor.Adapters;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    public abstract class UnitCircuit : ViewModelBase
    {
        /// <summary>
        /// Shared by all subclasses. Each construction takes the current value and advances it, so
        /// the first unit gets 1.
        /// </summary>
        private static uint creationIndexCounter = 1u;

        private bool isSelected;
        private bool isTargeted;
        private bool isLockedTargeting;

        protected SceneCircuit Parent { get; private set; }
        public Unit Data { get; private set; }

        public virtual bool IsValid => true;

        public string Id => this.Data.Id;

        // 行選択の制御

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                // Assigning the same value does nothing, so neither the notification nor
                // OnSelectionChanged fires.
                if (this.isSelected != value)
                {
                    this.isSelected = value; this.NotifyPropertyChanged(nameof(this.IsSelected));
                    // SelectStrictly and UnselectStrictly set IsInSelectingStrictly around the
                    // assignment, so the change is announced but the subclass hook is skipped.
                    if (!this.IsInSelectingStrictly)
                        this.OnSelectionChanged();
                }
            }
        }

        public bool IsInSelectingStrictly { get; set; }

        public bool IsTargeted
        {
            get { return this.isTargeted; }
            set
            {
                if (this.isTargeted != value)
                {
                    this.isTargeted = value; this.NotifyPropertyChanged(nameof(this.IsTargeted));
                }
            }
        }

        public bool IsLockedTargeting
        {
            // Reports the group's lock rather than this unit's field: it is true if any valid unit
            // in the selected group has the flag set. This unit counts only when it too is valid
            // and in that group.
            get { return this.Parent.Units.Any(item => item.IsValid && item.IsInSelectedGroup && item.isLockedTargeting); }
            set
            {
                if (this.isLockedTargeting != value)
                {
                    this.isLockedTargeting = value; this.NotifyPropertyChanged(nameof(this.IsLockedTargeting));
                }

                // Copies the value to every other valid unit of the selected group and raises each
                // one's notification. This unit's own field is set first, even when it is outside
                // that group.
                foreach (var target in this.Parent.Units.Where(item => item != this && item.IsValid && item.IsInSelectedGroup))
                {
                    if (target.isLockedTargeting != value)
                    {
                        target.isLockedTargeting = value; target.NotifyPropertyChanged(nameof(this.IsLockedTargeting));
                    }
                }
            }
        }

        // タイトル紐付け

        public Guid? GroupId
        {
            get { return this.Data.GroupId; }
            set
            {
                // Only a move to an existing group is applied. A null id, or an id with no
                // matching group, leaves the unit where it is.
                if (this.Data.GroupId != value)
                {
                    var newGroup = GroupOf(value);
                    if (newGroup != null)
                    {
                        newGroup.UnfreezeForcibly();

                        // The former group is captured before the id changes, because Group is
                        // computed from the id. After the move, its Units view is refreshed so it
                        // reflects the change.
                        var formerGroup = this.Group;
                        this.Data.GroupId = value; this.NotifyPropertyChanged(nameof(this.GroupId), nameof(this.Group));

                        if (formerGroup != null)
                        {
                            formerGroup.UnfreezeForcibly();
                            formerGroup.Units.Refresh();
                        }
                    }
                }
            }
        }

        public UnitGroupCircuit Group => GroupOf(this.Data.GroupId);

        public void NotifySelectedGroupChanged()
        {
            this.NotifyPropertyChanged(nameof(IsInSelectedGroup));
        }

        public bool IsInSelectedGroup
        {
            get
            {
                // Returns false when the unit has no parent, as after Destroy, or when the scene
                // has no selected group.
                if (this.Parent != null && this.Parent.SelectedGroup!= null)
                {
                    return this.Parent.SelectedGroup.Id == this.GroupId;
                }

                return false;
            }
        }

        // データ形式の決定

        public UnitCategory Category => this.Data.Category;

        // 固有データ

        public uint CreationIndex { get; private set; }

        public DateTime CreationTime { get; private set; }

        public Performance Performance { get; private set; }

        // Command

        public ICommand AddTextVocalToAboveCommand { get; private set; }

        public ICommand AddTextVocalToBelowCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        // コンストラクタ・デストラクタ・内部メソッド

        protected UnitCircuit(SceneCircuit parent, Unit data)
        {
            // A null parent or null data throws ArgumentException, not ArgumentNullException.
            if (parent == null || data == null)
                throw new ArgumentException();

            this.Parent = parent;
            this.Data = data;

            // The above command passes false and the below command passes true as the belowBase
            // flag to the parent scene.
            this.AddTextVocalToAboveCommand = DelegateCommand.Create(() => AddTextVocal(false));
            this.AddTextVocalToBelowCommand = DelegateCommand.Create(() => AddTextVocal(true));
            this.RemoveCommand = DelegateCommand.Create(Remove);
            
            this.CreationIndex = creationIndexCounter++;
            this.CreationTime = DateTime.Now;

            this.Performance = new Redrawing();
        }

        public virtual void Destroy()
        {
            // Afterwards Id, GroupId, Category and IsLockedTargeting dereference null and throw,
            // while IsInSelectedGroup returns false.
            this.Parent = null;
            this.Data = null;
        }

        /// <summary>
        /// Exchanges the indexes of the two units, so each keeps a unique value without drawing a
        /// new one from the counter.
        /// </summary>
        protected void SwapCreationIndex(UnitCircuit other)
        {
            var tmp = this.CreationIndex;
            this.CreationIndex = other.CreationIndex;
            other.CreationIndex = tmp;
        }

        // 選択しているセル群内での制御

        protected virtual void OnSelectionChanged()
        {
        }

        public void SelectStrictly()
        {
            this.IsInSelectingStrictly = true;
            this.IsSelected = true;
            this.IsInSelectingStrictly = false;
        }

        public void UnselectStrictly()
        {
            this.IsInSelectingStrictly = true;
            this.IsSelected = false;
            this.IsInSelectingStrictly = false;
        }

        // コマンド関連メソッド

        private void AddTextVocal(bool belowBase)
        {
            this.Parent.AddTextVocal(this, belowBase);
        }

        private void Remove()
        {
            this.Parent.RemoveUnit(this);
        }

        // Id 関連メソッド

        private UnitGroupCircuit GroupOf(Guid? Id)
        {
            // Returns null when there is no id or the scene has no group list. SingleOrDefault
            // throws if two groups share the id.
            if (!Id.HasValue || this.Parent.UnitGroups == null)
            {
                return null;
            }

            return this.Parent.UnitGroups.SingleOrDefault(item => item.Id == Id);
        }
    }
}
