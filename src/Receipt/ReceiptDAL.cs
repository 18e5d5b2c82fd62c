/*
 * Saves, deletes and lists receipts through Entity Framework, and keeps each customer's BalanceAmt
 * in step with the receipts recorded against that customer. A new receipt lowers the customer's
 * balance by its Amount. An edit first reverses the stored amount, then applies the new one. A
 * delete adds the amount back. Saves and list queries are scoped to the company and financial
 * period in CommonProperties.LoginInfo. The receipt change and the balance change are made in one
 * context and written by one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using BillerLite.Model;
using BillerLite.Model.Receipt;

namespace BillerLite.DAL.Receipt
{
    public class ReceiptDAL
    {
        /// <summary>
        /// Rejects a zero ReceiptNo or one already used by another receipt. It then stamps company
        /// and period, queues the insert or update and the balance adjustments, and commits them
        /// all with a single SaveChanges. Save errors are captured in the result instead of thrown.
        /// </summary>
        public SavingResult SaveNewRecord(tblReceipt SaveModel)
        {
            var Result = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                if (SaveModel.ReceiptNo == 0)
                {
                    Result.ValidationError = "Can not accept blank value. Please enter Receipt No.";
                    Result.ExecutionResult = eExecutionResult.ValidationError;
                    return Result;
                }
                // Passing the receipt's own ID keeps an edited receipt from matching itself as a
                // duplicate.
                if (IsDuplicateRecord(SaveModel.ReceiptNo, SaveModel.ReceiptID, db) == true)
                {
                    Result.ValidationError = "Can not accept duplicate value. The Receipt No. is already exists.";
                    Result.ExecutionResult = eExecutionResult.ValidationError;
                    return Result;
                }
                SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                SaveModel.FinPeriodID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;

                // ReceiptID 0 marks a new receipt, so only rcdt is set on creation and only redt
                // on later updates.
                if (SaveModel.ReceiptID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    db.tblReceipts.Add(SaveModel);
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblReceipts.Attach(SaveModel);
                    db.Entry(SaveModel).State = EntityState.Modified;
                }

                // The customer is loaded through the same context so its balance change is tracked
                // and written by the same SaveChanges as the receipt.
                var Cust = db.tblCustomers.FirstOrDefault(r => r.CustomerID == SaveModel.CustomerID);

                // ReceiptID is still 0 here for a new receipt because nothing has been saved yet.
                // Example: balance 1000 and receipt 300 leaves 700.
                if (SaveModel.ReceiptID == 0)
                {
                    if (Cust != null)
                    {
                        Cust.BalanceAmt -= SaveModel.Amount;

                        db.tblCustomers.Attach(Cust);
                        db.Entry(Cust).State = EntityState.Modified;
                    }
                }
                else
                {
                    //Edited
                    using (var db1 = new dbBillerEntities())
                    {
                        // A separate context reads the stored receipt. SaveModel is already
                        // attached to db with the new values, and a query through db would return
                        // that tracked instance rather than the old amount and customer.
                        var OldReceipt = db1.tblReceipts.FirstOrDefault(r => r.ReceiptID == SaveModel.ReceiptID);
                        if (OldReceipt != null)
                        {
                            // For the same customer only the net change is applied. Example: old
                            // 500 and new 300 give Diff 200, so a balance of 700 becomes 900.
                            if (SaveModel.CustomerID == OldReceipt.CustomerID)
                            {
                                //First calc diff
                                decimal Diff = new decimal(0);
                                Diff += OldReceipt.Amount; //Reversing old amount
                                Diff -= SaveModel.Amount; //Reducing new amount

                                //Updating on selected customer
                                Cust.BalanceAmt += Diff;
                            }
                            else //Customer changed
                            {
                                //Updating on old account
                                var OldCust = db.tblCustomers.FirstOrDefault(r => r.CustomerID == OldReceipt.CustomerID);
                                // When the customer changed, the old customer gets the old amount
                                // back and the new customer is charged the new amount. Example:
                                // old receipt 500 to A and new 300 to B raises A by 500 and lowers
                                // B by 300.
                                OldCust.BalanceAmt += OldReceipt.Amount; //Reversing old amount
                                                                         //Attaching to context for update
                                db.tblCustomers.Attach(OldCust);
                                db.Entry(OldCust).State = EntityState.Modified;

                                //Updating on new account
                                Cust.BalanceAmt -= SaveModel.Amount;
                                db.tblCustomers.Attach(Cust);
                                db.Entry(Cust).State = EntityState.Modified;
                            }
                        }
                    }
                }
                try
                {
                    // PrimeKeyValue is read after SaveChanges so a new receipt reports its
                    // generated ID.
                    db.SaveChanges();
                    Result.PrimeKeyValue = SaveModel.ReceiptID;
                    Result.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    Result.ExecutionResult = eExecutionResult.UnSuccess;
                    Result.Exception = ex;
                }
            }
            return Result;
        }

        /// <summary>
        /// Find returns null when no receipt has that key. The entity is returned after its context
        /// is disposed, so it is no longer tracked.
        /// </summary>
        public tblReceipt FindSaveModelByPrimeKey(long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return db.tblReceipts.Find(ID);
            }
        }
        /// <summary>
        /// No checks are made, so every receipt is reported as deletable.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            return new BeforeDeleteValidationResult()
            {
                IsValidForDelete = true
            };
        }

        /// <summary>
        /// Opens its own context and uses the overloads below to queue the removal and balance
        /// reversal. It stops on a validation error before saving anything, and commits otherwise.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID)
        {
            var Result = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                Result = DeleteRecord(DeleteID, db);
                if (Result.ExecutionResult == eExecutionResult.ValidationError)
                {
                    return Result;
                }
                try
                {
                    db.SaveChanges();
                    Result.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    Result.ExecutionResult = eExecutionResult.UnSuccess;
                    Result.Exception = ex;
                }
            }
            return Result;
        }
        /// <summary>
        /// A DeleteID of 0 skips the lookup and returns a fresh result, so the caller's SaveChanges
        /// has nothing pending from this call.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult Result = null;

            if (DeleteID != 0)
            {
                tblReceipt RecordToDelete = db.tblReceipts
                   .FirstOrDefault(r => r.ReceiptID == DeleteID);

                Result = DeleteRecord(RecordToDelete, db);
            }
            else
            {
                Result = new SavingResult();
            }

            return Result;
        }
        /// <summary>
        /// Only changes the context; the caller must call SaveChanges. Adding Amount back through
        /// the tblCustomer navigation reverses the charge made when the receipt was saved. Example:
        /// balance 700 and receipt 300 gives 1000.
        /// </summary>
        public SavingResult DeleteRecord(tblReceipt RecordToDelete, dbBillerEntities db)
        {
            var Result = new SavingResult();

            if (RecordToDelete == null)
            {
                Result.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                Result.ExecutionResult = eExecutionResult.ValidationError;
                return Result;
            }
            else
            {
                RecordToDelete.tblCustomer.BalanceAmt += RecordToDelete.Amount; //Reversing amount


                db.tblReceipts.Remove(RecordToDelete);
            }
            return Result;
        }

        /// <summary>
        /// The projection runs inside the query, and ToList executes it before the context is
        /// disposed. PaymentType is cast to eReceiptPaymentType.
        /// </summary>
        public IEnumerable<ReceiptEditListModel> GetEditList()
        {
            IEnumerable<ReceiptEditListModel> QueryResult = null;


            using (var db = new dbBillerEntities())
            {
                long CurrentCompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                long CurrentFinPerID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;

                var pQuery = db.tblReceipts
                                .Where(r => r.CompanyID == CurrentCompanyID
                                        && r.FinPeriodID == CurrentFinPerID
                                        )
                                        .OrderBy(r => r.ReceiptNo);


                QueryResult = pQuery.Select(r => new ReceiptEditListModel

                {
                    ReceiptID = r.ReceiptID,

                    ReceiptNo = r.ReceiptNo,

                    ReceiptDate = r.ReceiptDate,

                    CustomerName = r.tblCustomer.CustomerName,

                    ReceiptPaymentType = (eReceiptPaymentType)r.PaymentType,
                    
                    Amount = r.Amount
                }).ToList();
            }
            return QueryResult;
        }

        public bool IsDuplicateRecord(long ReceiptNo, long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return IsDuplicateRecord(ReceiptNo, ID, db);
            }
        }
        /// <summary>
        /// Matches any receipt with the same ReceiptNo except the one with ID. An ID of 0 therefore
        /// checks against every receipt. The search is not limited to the logged-in company or
        /// period.
        /// </summary>
        public bool IsDuplicateRecord(long ReceiptNo, long ID, dbBillerEntities db)
        {

            var RecordFoundWithSameKeyValue = db.tblReceipts
                                .FirstOrDefault(i => i.ReceiptNo == ReceiptNo
                                                && i.ReceiptID != ID);
            if (RecordFoundWithSameKeyValue != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The nullable cast makes Max return null on an empty table instead of throwing. An empty
        /// table gives 1; a highest number of 41 gives 42.
        /// </summary>
        public long GetNextReceiptNo()
        {
            long Result;
            using (var db = new dbBillerEntities())
            {
                long? MaxReceiptNo = db.tblReceipts
                                    .Max(r => (long?)r.ReceiptNo);
                Result = (MaxReceiptNo ?? 0) + 1;
            }
            return Result;
        }
    }
}
