using BxCommonInterface;
using SelriVo.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelriVo.Internal.Handlers
{
    /// <summary>
    /// Maps instruments to work orders (checklists) and the device's results back. Paths on the device are
    /// separated by '/'; the key of a work order is the UTF-8 of its generated id.
    /// </summary>
    internal class ConversionHandler : IConversionHandler
    {
        private const char DevicePathSeparator = '/';
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public Checklist CiInstrumentToDtoChecklist(Instrument instr)
        {
            var checklist = new Checklist
            {
                PositionId = instr.PositionID,
                PositionName = instr.PositionName,
                PositionPath = instr.PositionPath?.Replace(instr.PositionPathSeparator, DevicePathSeparator),
                PositionLocation = instr.PositionLocation,
                LocationType = WorkOrderLocation.WO_POSITION,
                DeviceId = instr.DeviceID,
                DeviceSerialNumber = instr.DeviceSerialNumber,
                FunctionName = instr.FunctionName,
                WorkOrder = instr.PositionWorkorder,
                Status = WoEnum.WO_OPEN,
                Created = DateTimeToUnixTimestamp(DateTime.UtcNow),
                ReqResultNote = CiReqResultNoteToDtoReqResultNote(instr.RequireResultsNotes)
            };
            // This must come after the initializer, because GenerateId reads the position path,
            // position, device and function already set on the checklist.
            checklist.Id = GenerateId(checklist);
            return checklist;
        }

        public ReqResultNote CiReqResultNoteToDtoReqResultNote(RequireResultsNotes resultNotes)
        {
            return resultNotes == null
                ? null
                : new ReqResultNote { OnFailed = resultNotes.OnFailed, OnSkipped = resultNotes.OnSkipped };
        }

        public BxCommonInterface.Result DtoResultToCiResult(Checklist checklist, List<Json.Result> results)
        {
            var result = new BxCommonInterface.Result
            {
                Instrument = DtoChecklistToInstrument(checklist),
                InstrumentKey = Encoding.UTF8.GetBytes(checklist.Id)
            };
            // Only results whose ChecklistId equals this checklist's id become repeats. With none,
            // Repeats gets nothing added.
            result.Repeats.AddRange(results.Where(r => r.ChecklistId == checklist.Id).Select(DtoResultToCiRepeat));
            return result;
        }

        public Instrument DtoChecklistToInstrument(Checklist checklist)
        {
            return new Instrument
            {
                PositionID = checklist.PositionId,
                PositionName = checklist.PositionName,
                PositionPath = checklist.PositionPath,
                PositionPathSeparator = DevicePathSeparator,
                PositionLocation = checklist.PositionLocation,
                DeviceID = checklist.DeviceId,
                DeviceSerialNumber = checklist.DeviceSerialNumber,
                FunctionName = checklist.FunctionName,
                PositionWorkorder = checklist.WorkOrder,
                RequireResultsNotes = DtoResultNoteToCiResultNote(checklist.ReqResultNote)
            };
        }

        public CheckListRepeat DtoResultToCiRepeat(Json.Result dtoResult)
        {
            return new CheckListRepeat
            {
                Status = DtoStatustoCiStatus(dtoResult.Status),
                Note = dtoResult.Note,
                CalibratedBy = dtoResult.TesterId,
                CalibratedByID = dtoResult.TesterId,
                CalibrationDate = UnixTimestampToDateTime(dtoResult.Date),
                Phase = Repeat.Phases.AsFound
            };
        }

        public CheckStatuses DtoStatustoCiStatus(string status)
        {
            switch (status)
            {
                case StatusEnum.CHECK_PASSED:
                    return CheckStatuses.Passed;
                case StatusEnum.CHECK_FAILED:
                    return CheckStatuses.Failed;
                case StatusEnum.CHECK_SKIPPED:
                    return CheckStatuses.Skipped;
                case StatusEnum.CHECK_INPROGRESS:
                    return CheckStatuses.InProgress;
                default:
                    // Unknown strings and null both land here.
                    return CheckStatuses.NotSet;
            }
        }

        public RequireResultsNotes DtoResultNoteToCiResultNote(ReqResultNote resNote)
        {
            return resNote == null
                ? null
                : new RequireResultsNotes { OnFailed = resNote.OnFailed, OnSkipped = resNote.OnSkipped };
        }

        public List<ResultListItem> DtoResultsToCiResultListItems(List<Checklist> checklists, List<Json.Result> results)
        {
            return checklists
                .Select(checklist => GenerateResultListItem(checklist, results.Count(r => r.ChecklistId == checklist.Id)))
                .ToList();
        }

        /// <summary>
        /// The same position path, position, device and function give the same id, so a work order sent
        /// again replaces the one on the device.
        /// </summary>
        public string GenerateId(Checklist checklist)
        {
            // For example, path "A/B", position "P1", device "D1" and function "F" give
            // "A/B|P1|D1|F". A null part joins as an empty string.
            return string.Join("|", checklist.PositionPath, checklist.PositionId, checklist.DeviceId, checklist.FunctionName);
        }

        public ResultListItem GenerateResultListItem(Checklist checklist, int resultCount)
        {
            var key = Encoding.UTF8.GetBytes(checklist.Id);
            var item = new ResultListItem(checklist.PositionId, checklist.DeviceId, checklist.FunctionName,
                resultCount, 0, UnixTimestampToDateTime(checklist.Created), checklist.PositionPath, key, key);
            item.InstrumentVersion = new InstrumentVersion(0, true);
            item.PositionPath = checklist.PositionPath;
            item.PositionPathSeparator = DevicePathSeparator;
            return item;
        }

        public int DateTimeToUnixTimestamp(DateTime date)
        {
            // A DateTime of unspecified kind is taken as local time by ToUniversalTime. The int
            // cast drops fractions of a second.
            return (int)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Null is DateTime.MinValue; a time is returned as UTC.
        /// </summary>
        public DateTime UnixTimestampToDateTime(int? timestamp)
        {
            // The result has DateTimeKind.Utc. 90 gives the epoch plus 1 min 30 s.
            return timestamp.HasValue ? UnixEpoch.AddSeconds(timestamp.Value) : DateTime.MinValue;
        }

        public Tester CiUserToDtoTester(User user)
        {
            return new Tester { Id = user.Id, Name = user.Name };
        }

        public User DtoTesterToCiUser(Tester tester)
        {
            return new User { Id = tester.Id, Name = tester.Name };
        }
    }
}
