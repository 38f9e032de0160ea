/*
 * Builds the property sets that tell the EWS managed API which item and folder properties to load,
 * and wraps folder operations that reach the managed Folder object through a reference stored 8
 * bytes into a native EWSFolder. The rest is raw pointer code for two growable native buffers of
 * 8-byte elements, handle blocks and cached property entries, each laid out as begin, end and
 * capacity-end pointers at offsets 0, 4 and 8. Appends construct in place while end differs from
 * capacity-end and otherwise go through reallocation, which is sized by the growth helpers and the
 * allocation helpers. Pointers are read and written as 32-bit ints throughout, so every offset
 * assumes 4-byte pointers.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Exchange.WebServices.Data;
using std;
using EWS;
using msclr;

internal partial class Module1 {

/// <summary>
/// Starting from IdOnly means the server returns the item id plus only what is added here: the
/// parent folder, the associated flag and a fixed list of tagged properties, each read as the MAPI
/// type given beside its tag.
/// </summary>
internal static Microsoft.Exchange.WebServices.Data.PropertySet CreateMessageSummaryPropertySet()
{
PropertySet set = new PropertySet(BasePropertySet.IdOnly);
set.Add(ItemSchema.ParentFolderId);
set.Add(ItemSchema.IsAssociated);
set.Add(new ExtendedPropertyDefinition(0x001A, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0037, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0039, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0042, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0C1F, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0E04, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x3007, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x67AA, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0FF9, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0FFF, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x3A12, MapiPropertyType.Binary));
return set;
}

internal static Microsoft.Exchange.WebServices.Data.PropertySet CreateMessageDetailPropertySet()
{
// Builds on the summary set, so a detail load always includes every summary property; it then adds
// attachments, many more tagged properties and four named properties addressed by property-set id
// plus an id or a name rather than by a bare tag.
PropertySet set = CreateMessageSummaryPropertySet();
set.Add(ItemSchema.Attachments);
set.Add(new ExtendedPropertyDefinition(0x0002, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0017, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x0023, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0026, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x002B, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0029, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0030, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0036, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x003B, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x003F, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0040, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0041, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0043, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0044, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0045, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0046, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0047, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0048, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0057, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0058, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0059, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0060, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0061, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0064, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0065, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0070, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0071, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0075, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0076, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0077, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0078, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x007D, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0C06, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0C17, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0C19, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0C1A, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0C1D, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x0C1E, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x0E01, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0E06, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x0E08, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x0E1B, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x0E28, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x1000, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x1009, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x1013, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x1016, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x1035, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x1039, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x1080, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x1091, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(0x300B, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x3013, MapiPropertyType.Binary));
set.Add(new ExtendedPropertyDefinition(0x3016, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(0x3FDE, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x3FF8, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x3FFA, MapiPropertyType.String));
set.Add(new ExtendedPropertyDefinition(0x3FFD, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(CommonPropertySetId, 0x8503, MapiPropertyType.Boolean));
set.Add(new ExtendedPropertyDefinition(CommonPropertySetId, 0x8516, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(CommonPropertySetId, 0x8517, MapiPropertyType.SystemTime));
set.Add(new ExtendedPropertyDefinition(PublicStringsPropertySetId, "Keywords", MapiPropertyType.StringArray));
return set;
}

/// <summary>
/// The slot's first word is a pointer to a 4-byte block; a zero word means nothing is owned and
/// nothing is deleted.
/// </summary>
internal static unsafe void FreeHandleSlot(std.HandleSlot* slot)
{
int block = *(int*)slot;
if (block != 0) {
    delete((void*)block, 4u);
}
}

internal static unsafe void SetFolderIdHandle(msclr.GcHandleSlot* slot, Microsoft.Exchange.WebServices.Data.FolderId newFolderId)
{
// The targets are compared by reference, so the handle is rewritten only when a different FolderId
// object is supplied; passing the current object is a no-op.
if ((object)GetHandleTarget((GcHandleRef*)slot) != (object)newFolderId)
    {
      GetHandleTarget((GcHandleRef*)slot);
      SetHandleTarget((GcHandleRef*)slot, newFolderId);
    }
}

[SecurityCritical, DebuggerStepThrough]
internal static unsafe GcHandleRef* SetHandleTarget(GcHandleRef* handleRef, Microsoft.Exchange.WebServices.Data.FolderId target)
{
// The slot's first word holds the IntPtr form of a GCHandle; FromIntPtr recovers that handle and
// only its target changes, so the word stored in the slot stays the same and the same pointer is
// returned.
System.IntPtr p = new System.IntPtr(*(int*)handleRef);
System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(p);
handle.Target = target;
return handleRef;
}

internal static unsafe void CheckRootFolder(EWS.EWSFolder* folder)
{
Microsoft.Exchange.WebServices.Data.Folder folderObject;
// The managed Folder reference lives 8 bytes into the native folder; SaveFolder and HasItems reach
// it through the same offset.
EWS.NativeFolderRef* folderRef = (EWS.NativeFolderRef*)((nint)folder + 8);
folderObject = GetFolder(folderRef);
// Only folders that already exist on the server are checked; a folder created locally and not yet
// saved is left unmarked.
if (!folderObject.IsNew) {
    System.Nullable<Microsoft.Exchange.WebServices.Data.WellKnownFolderName> wellKnownName = folderObject.WellKnownFolderName;
    if (wellKnownName.HasValue) {
        // Only the mailbox root and the public folders root are marked; other well-known folders,
        // and folders with no well-known name, are left alone.
        if (folderObject.WellKnownFolderName.Value == WellKnownFolderName.MsgFolderRoot
            || folderObject.WellKnownFolderName.Value == WellKnownFolderName.PublicFoldersRoot) {
            MarkAsRootFolder(folderRef);
        }
    }
}
}

internal static unsafe Microsoft.Exchange.WebServices.Data.PropertySet CreateFolderPropertySet(EWS.EWSFolder* folder)
{
// Requests the id, well-known name, parent id, child and total counts and four tagged properties;
// HasItems depends on TotalCount being in this set.
PropertySet set = new PropertySet(BasePropertySet.IdOnly);
set.Add(FolderSchema.WellKnownFolderName);
set.Add(FolderSchema.ParentFolderId);
set.Add(new ExtendedPropertyDefinition(0x3001, MapiPropertyType.String));
set.Add(FolderSchema.ChildFolderCount);
set.Add(new ExtendedPropertyDefinition(0x3613, MapiPropertyType.String));
set.Add(FolderSchema.TotalCount);
set.Add(new ExtendedPropertyDefinition(0x3617, MapiPropertyType.Integer));
set.Add(new ExtendedPropertyDefinition(0x360A, MapiPropertyType.Boolean));
return set;
}

internal static unsafe EngineInterfaces.EngineResult SaveFolder(EWS.EWSFolder* folder)
{
// A folder not yet on the server is created under its parent with Save; an existing one pushes its
// changed properties with Update.
if (GetFolder((EWS.NativeFolderRef*)((nint)folder + 8)).IsNew) {
    Microsoft.Exchange.WebServices.Data.Folder folderObject = GetFolder((EWS.NativeFolderRef*)((nint)folder + 8));
    Microsoft.Exchange.WebServices.Data.FolderId parentId = GetParentFolderId((EWS.NativeFolderRef*)((nint)folder + 8));
    folderObject.Save(parentId);
}
else {
    GetFolder((EWS.NativeFolderRef*)((nint)folder + 8)).Update();
}
// Success is returned on both paths; an exception thrown by Save or Update propagates to the
// caller instead of becoming a result code.
return EngineInterfaces.EngineResult.Success;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool HasItems(EWS.EWSFolder* folder)
{
// Reads TotalCount from the loaded managed folder, so an empty folder gives false and any positive
// count gives true.
return GetFolder((EWS.NativeFolderRef*)((nint)folder + 8)).TotalCount > 0;
}

internal static unsafe std.NativeHandleBlock* ElementBufferEmplaceBack(std.ElementBuffer* buffer, std.NativeHandleBlock* value)
{
// Offset 4 is the end of the used elements and offset 8 is the end of capacity; when they are
// equal the buffer is full and the element goes through reallocation at the end position.
uint usedEnd = (uint)(*(int*)((nint)buffer + 4));
if (*(int*)((nint)buffer + 8) != (int)usedEnd) {
    return ElementBufferEmplaceBackUnchecked(buffer, value);
    }
return ElementBufferEmplaceReallocate(buffer, (int)usedEnd, value);
}

internal static unsafe std.NativeHandleBlock* ElementBufferEmplaceBackUnchecked(std.ElementBuffer* buffer, std.NativeHandleBlock* value)
{
// The new element is written at the current end, which the caller has checked is below capacity.
std.NativeHandleBlock* slot = (std.NativeHandleBlock*)(*(int*)((nint)buffer + 4));
*(int*)slot = 0;
*(int*)((nint)slot + 4) = 0;
*(int*)slot = *(int*)value;
*(int*)((nint)slot + 4) = *(int*)((nint)value + 4);
*(int*)value = 0;
*(int*)((nint)value + 4) = 0;
// End advances by one 8-byte element and the old end, now the new element's address, is returned.
int oldEnd = *(int*)((nint)buffer + 4);
*(int*)((nint)buffer + 4) = oldEnd + 8;
return (std.NativeHandleBlock*)oldEnd;
}

internal static unsafe void ElementBufferDestroy(std.ElementBuffer* buffer)
{
ElementBufferTidy(buffer);
}

internal static unsafe void CachedPropBufferClear(std.CachedPropBuffer* buffer)
{
EWS.EWSFolder.MsgCachedProp* entry;
// Each 8-byte entry from begin to end is destroyed in order; an empty buffer skips the loop.
int last = *(int*)((nint)buffer + 4);
entry = (EWS.EWSFolder.MsgCachedProp*)(*(int*)buffer);
if ((nint)entry != last) {
    do {
    DestroyCachedProp(entry);
    entry = (EWS.EWSFolder.MsgCachedProp*)((nint)entry + 8);
    } while ((nint)entry != last);
}
*(int*)((nint)buffer + 4) = *(int*)buffer;
}

internal static unsafe EWS.EWSFolder.MsgCachedProp* CachedPropBufferEmplaceBack(std.CachedPropBuffer* buffer, EWS.EWSFolder.MsgCachedProp* value)
{
uint usedEnd = (uint)(*(int*)((nint)buffer + 4));
if (*(int*)((nint)buffer + 8) != (int)usedEnd) {
    return CachedPropBufferEmplaceBackUnchecked(buffer, value);
    }
return CachedPropBufferEmplaceReallocate(buffer, (int)usedEnd, value);
}

internal static unsafe EWS.EWSFolder.MsgCachedProp* CachedPropBufferEmplaceBackUnchecked(std.CachedPropBuffer* buffer, EWS.EWSFolder.MsgCachedProp* value)
{
// The entry is constructed from the value directly at the end slot, which the caller has checked
// is inside capacity, and end then moves by 8 bytes.
ConstructCachedProp((EWS.EWSFolder.MsgCachedProp*)(*(int*)((nint)buffer + 4)), value);
int oldEnd = *(int*)((nint)buffer + 4);
*(int*)((nint)buffer + 4) = oldEnd + 8;
return (EWS.EWSFolder.MsgCachedProp*)oldEnd;
}

internal static unsafe void CachedPropBufferDestroy(std.CachedPropBuffer* buffer)
{
CachedPropBufferTidy(buffer);
}

internal static unsafe void ElementBufferDestroyRange(std.ElementBuffer* buffer, std.NativeHandleBlock* _First, std.NativeHandleBlock* _Last)
{
// The buffer pointer is passed where an allocator is expected; DestroyHandleBlocks only walks the
// range.
DestroyHandleBlocks(_First, _Last, (std.ElementAllocator*)buffer);
}

internal static unsafe void CachedPropBufferDestroyRange(std.CachedPropBuffer* buffer, EWS.EWSFolder.MsgCachedProp* _First, EWS.EWSFolder.MsgCachedProp* _Last)
{
// Same walk as CachedPropBufferClear but over the given range, and the buffer's end pointer is
// left unchanged.
EWS.EWSFolder.MsgCachedProp* entry = _First;
if ((nint)_First != (nint)_Last) {
    do {
    DestroyCachedProp(entry);
    entry = (EWS.EWSFolder.MsgCachedProp*)((nint)entry + 8);
    } while ((nint)entry != (nint)_Last);
}
}

[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool IsNotNull(std.HandleWrapper* _Left, void* _Right)
{
// Only the first word of _Left is tested against zero.
return *(int*)_Left != 0;
}

internal static unsafe EWS.EWSFolder.MsgCachedProp* MoveCachedProps(EWS.EWSFolder.MsgCachedProp* _First, EWS.EWSFolder.MsgCachedProp* _Last, EWS.EWSFolder.MsgCachedProp* _Dest)
{
EWS.EWSFolder.MsgCachedProp* source;
// Each entry is move-constructed into the destination; the caller must provide room for the whole
// range, and an empty range returns _Dest unchanged.
EWS.EWSFolder.MsgCachedProp* dest = _Dest;
source = _First;
if ((nint)_First != (nint)_Last) {
    do {
    MoveConstructCachedProp(dest, source);
    dest = (EWS.EWSFolder.MsgCachedProp*)((nint)dest + 8);
    source = (EWS.EWSFolder.MsgCachedProp*)((nint)source + 8);
    } while ((nint)source != (nint)_Last);
}
return dest;
}

internal static unsafe void DestroyHandleBlocks(std.NativeHandleBlock* _First, std.NativeHandleBlock* _Last, std.ElementAllocator* _Al)
{
if ((nint)_First == (nint)_Last) {
    return;
}
// Each element's handle sits in its second word; for elements at 100 and 108 the loop reads 104
// and 112, then stops because 116 minus 4 equals _Last at 112 only after the step, giving exactly
// two reads.
std.NativeHandleBlock* handleWord = (std.NativeHandleBlock*)((nint)_First + 4);
do {
    uint handle = (uint)(*(int*)handleWord);
    // A zero handle word means the element owns nothing, so it is skipped.
    if (handle != 0u) {
    ReleaseHandle(handle);
    }
    handleWord = (std.NativeHandleBlock*)((nint)handleWord + 8);
} while ((nint)handleWord - 4 != (nint)_Last);
}

internal static unsafe void DestroyCachedProps(EWS.EWSFolder.MsgCachedProp* _First, EWS.EWSFolder.MsgCachedProp* _Last, std.CachedPropAllocator* _Al)
{
EWS.EWSFolder.MsgCachedProp* entry = _First;
if ((nint)_First != (nint)_Last) {
    do {
    DestroyCachedProp(entry);
    entry = (EWS.EWSFolder.MsgCachedProp*)((nint)entry + 8);
    } while ((nint)entry != (nint)_Last);
}
}

internal static unsafe uint ElementBufferCalculateGrowth(std.ElementBuffer* buffer, uint _Newsize)
{
// Capacity in elements is the byte span from begin to capacity-end divided by 8.
uint capacity = (uint)(*(int*)((nint)buffer + 8) - *(int*)buffer >> 3);
uint grown;
uint half = capacity >> 1;
// 536870911 times 8 still fits in 32 bits; if adding half again would pass that limit, growth
// falls back to the requested size.
if (capacity > 536870911u - half) {
    return _Newsize;
}
// Capacity grows by half: 10 gives 15, returned when 15 meets the request, while a request of 16
// returns 16.
grown = half + capacity;
if (grown >= _Newsize)
    {
      return grown;
    }
return _Newsize;
}

internal static unsafe std.NativeHandleBlock* AllocateHandleBlocks(std.ElementAllocator* allocator, uint _Count)
{
// Counts above the 32-bit element limit would overflow the shift, so the size is forced to
// uint.MaxValue instead.
uint size = _Count << 3;
if (536870911u < _Count) {
    size = uint.MaxValue;
    }
void* block;
// Blocks of 4096 bytes or more take the aligned path, smaller nonzero blocks the plain one, and a
// zero count returns null without allocating.
if (size >= 4096u) {
    block = AllocateAligned(size);
    }
else if (size != 0u) {
    block = AllocateBlock(size);
    }
else {
    block = null;
    }
return (std.NativeHandleBlock*)block;
}

internal static unsafe uint CachedPropBufferCalculateGrowth(std.CachedPropBuffer* buffer, uint _Newsize)
{
// Same growth rule as ElementBufferCalculateGrowth, applied to the cached property buffer's 8-byte
// entries.
uint capacity = (uint)(*(int*)((nint)buffer + 8) - *(int*)buffer >> 3);
uint grown;
uint half = capacity >> 1;
if (capacity > 536870911u - half) {
    return _Newsize;
}
grown = half + capacity;
if (grown >= _Newsize)
    {
      return grown;
    }
return _Newsize;
}

internal static unsafe EWS.EWSFolder.MsgCachedProp* AllocateCachedProps(std.CachedPropAllocator* allocator, uint _Count)
{
// Same sizing and allocation choice as AllocateHandleBlocks, for 8-byte cached property entries.
uint size = _Count << 3;
if (536870911u < _Count) {
    size = uint.MaxValue;
    }
void* block;
if (size >= 4096u) {
    block = AllocateAligned(size);
    }
else if (size != 0u) {
    block = AllocateBlock(size);
    }
else {
    block = null;
    }
return (EWS.EWSFolder.MsgCachedProp*)block;
}

internal static unsafe std.EntryIdHolder* MoveEntryIdHolder(std.EntryIdHolder* target, std.EntryIdHolder* _Right)
{
// The pointer moves from _Right to target, and _Right is cleared so that only target owns the
// entry id afterwards.
EWS.EWSEntryId* entryId = (EWS.EWSEntryId*)(*(int*)_Right);
*(int*)_Right = 0;
*(int*)target = (int)entryId;
return target;
}
}
