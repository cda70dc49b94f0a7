/*
 * Groups the four typed buffers so callers can retarget, reload and clear them together. SetDevice
 * points all four at one device. Receive reloads only checklists and results. ClearAllBuffers
 * empties checklists, results and testers in memory only, leaves units alone, and changes nothing
 * on the device until each buffer's Send runs.
 */
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal class BufferFacade
    {
        public IDriverBuffer<Checklist> Checklist { get; }
        public IDriverBuffer<Result> Result { get; }
        public IDriverBuffer<Tester> Tester { get; }
        public IDriverBuffer<Unit> Unit { get; }

        public BufferFacade(IDriverBuffer<Checklist> checklist,
                            IDriverBuffer<Result> result,
                            IDriverBuffer<Tester> tester,
                            IDriverBuffer<Unit> unit)
        {
            Checklist = Helpers.Check.NotNull(checklist, nameof(checklist));
            Result = Helpers.Check.NotNull(result, nameof(result));
            Tester = Helpers.Check.NotNull(tester, nameof(tester));
            Unit = Helpers.Check.NotNull(unit, nameof(unit));
        }

        public void SetDevice(IMobileDevice device)
        {
            Checklist.SetDevice(device);
            Result.SetDevice(device);
            Tester.SetDevice(device);
            Unit.SetDevice(device);
        }

        /// <summary>
        /// Checklists load before results, and an exception from the checklist buffer stops the
        /// result buffer from loading.
        /// </summary>
        public void Receive()
        {
            Checklist.Receive();
            Result.Receive();
        }

        /// <summary>
        /// Unit is not cleared here, and each cleared buffer is marked Dirty.
        /// </summary>
        public void ClearAllBuffers()
        {
            Checklist.RemoveAll();
            Result.RemoveAll();
            Tester.RemoveAll();
        }
    }
}
