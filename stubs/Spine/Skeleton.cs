// Stand-in for the Spine runtime (Spine): skeleton data with named animations and durations, skins, slots and attachments as plain data.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string Name { get; }
		public float Duration { get; set; }
		public Animation(string name, float duration) { Name = name; Duration = duration; }
		public override string ToString() { return Name; }
	}

	public class SkeletonData
	{
		internal readonly List<Animation> animations = new List<Animation>();
		readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
		public string Name { get; set; }

		// The placeholder skeleton has every animation asked for: one it was not given lasts 1 s.
		public Animation FindAnimation(string animationName)
		{
			var a = animations.Find(x => x.Name == animationName);
			// Spine returns null for an animation that the skeleton does not have.
			if (a != null || animationName == null) return a;
			Debug.LogWarning("Spine: animation '" + animationName + "' is not in skeleton '" + Name + "'; it lasts 1 s");
			animations.Add(a = new Animation(animationName, 1));
			return a;
		}

		public Skin FindSkin(string skinName)
		{
			// An unknown name gives a new empty skin here; Spine returns null, and SetSkin(string)
			// then throws.
			if (!skins.TryGetValue(skinName, out var s)) skins[skinName] = s = new Skin(skinName);
			return s;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; }
		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}

	public class Skin
	{
		public string Name { get; }
		public Skin(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class Attachment
	{
		public string Name { get; }
		public Attachment(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class SlotData
	{
		public string Name { get; }
		public string AttachmentName { get; set; }
		public SlotData(string name) { Name = name; }
	}

	public class Slot
	{
		public SlotData Data { get; }
		public Skeleton Skeleton { get; }
		public Attachment Attachment { get; set; }
		public Slot(SlotData data, Skeleton skeleton) { Data = data; Skeleton = skeleton; SetToSetupPose(); }
		public void SetToSetupPose() { Attachment = Data.AttachmentName == null ? null : new Attachment(Data.AttachmentName); }
		public override string ToString() { return Data.Name; }
	}

	public class Skeleton
	{
		readonly List<Slot> slots = new List<Slot>();
		public Skin skin;
		public SkeletonData Data { get; }
		public Skin Skin { get { return skin; } set { SetSkin(value); } }
		public float Time { get; set; }

		public Skeleton(SkeletonData data) { Data = data; }

		public void Update(float delta) { Time += delta; }

		// Slots are made as they are asked for, so any slot name the game uses exists.
		public Slot FindSlot(string slotName)
		{
			var s = slots.Find(x => x.Data.Name == slotName);
			// Spine's FindSlot returns null for an unknown slot name.
			if (s == null) slots.Add(s = new Slot(new SlotData(slotName), this));
			return s;
		}

		public void SetSkin(string skinName) { SetSkin(Data.FindSkin(skinName)); }
		public void SetSkin(Skin newSkin) { skin = newSkin; }
		/// <summary>
		/// Any name gives a fresh attachment here; Spine looks the name up in the skins and gives
		/// null when none of them has it.
		/// </summary>
		public Attachment GetAttachment(string slotName, string attachmentName) { return attachmentName == null ? null : new Attachment(attachmentName); }
		public void SetAttachment(string slotName, string attachmentName) { FindSlot(slotName).Attachment = GetAttachment(slotName, attachmentName); }
		public void SetToSetupPose() { SetSlotsToSetupPose(); }
		public void SetSlotsToSetupPose() { slots.ForEach(s => s.SetToSetupPose()); }
	}

	public class EventData
	{
		public string Name { get; }
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; }
		public float Time { get; }
		public Event(float time, EventData data) { Time = time; Data = data; }
		public override string ToString() { return Data.Name; }
	}

	public class AtlasPage
	{
		public string name;
		public object rendererObject;
	}
}
