-- The module's own tables, as SODbContext maps them; SQL Server and SQLite both take this script.
CREATE TABLE [POSSDSpecialOffer000] (
    [GUID] uniqueidentifier NOT NULL,
    [Number] int NULL,
    [Name] nvarchar(250) NULL,
    [LatinName] nvarchar(250) NULL,
    [Type] int NULL,
    [Discount] float NULL,
    [IsDiscountPercentage] bit NULL,
    [MaxQty] float NULL,
    [ExpireQty] float NULL,
    [IsNotifyWhenclosetoOffer] bit NULL,
    [IsCompoundWithOffers] bit NULL,
    [IsAppliedOnValueMultiplies] bit NULL,
    [IsDateRange] bit NULL,
    [IsTimeRange] bit NULL,
    [StartDate] datetime NULL,
    [EndDate] datetime NULL,
    [StartTime] datetime NULL,
    [EndTime] datetime NULL,
    [Saturday] bit NULL,
    [Sunday] bit NULL,
    [Monday] bit NULL,
    [Tuesday] bit NULL,
    [Wednesday] bit NULL,
    [Thursday] bit NULL,
    [Friday] bit NULL,
    [OfferQty] float NOT NULL,
    [GrantQty] float NOT NULL,
    [IsTimeLinkedToDate] bit NULL,
    [IsAppliedToAllStations] bit NOT NULL,
    [OfferSpentAmount] float NOT NULL,
    [IsForcedToStop] bit NOT NULL,
    PRIMARY KEY ([GUID])
);
CREATE TABLE [POSSDStationSpecialOffer000] (
    [GUID] uniqueidentifier NOT NULL,
    [SpecialOfferGUID] uniqueidentifier NULL,
    [StationGUID] uniqueidentifier NULL,
    [IsSynchronized] bit NOT NULL,
    PRIMARY KEY ([GUID]),
    FOREIGN KEY ([SpecialOfferGUID]) REFERENCES [POSSDSpecialOffer000] ([GUID])
);
CREATE TABLE [POSSDSpecialOfferGroup000] (
    [GUID] uniqueidentifier NOT NULL,
    [Number] int NULL,
    [SpecialOfferGUID] uniqueidentifier NULL,
    [GroupGUID] uniqueidentifier NULL,
    [MatGUID] uniqueidentifier NULL,
    [PriceType] int NULL,
    [UnitType] int NULL,
    [Qty] float NULL,
    [IsOfferGroup] bit NULL,
    [SubMaterialGuid] uniqueidentifier NULL,
    PRIMARY KEY ([GUID]),
    FOREIGN KEY ([SpecialOfferGUID]) REFERENCES [POSSDSpecialOffer000] ([GUID])
);
CREATE TABLE [POSSDSpecialOfferMaterialConditions000] (
    [GUID] uniqueidentifier NOT NULL,
    [Number] int NULL,
    [SpecialOfferGUID] uniqueidentifier NULL,
    [Operator] nvarchar(250) NULL,
    [Name] nvarchar(250) NULL,
    [Value] nvarchar(250) NULL,
    [IsOfferGroup] bit NULL,
    PRIMARY KEY ([GUID]),
    FOREIGN KEY ([SpecialOfferGUID]) REFERENCES [POSSDSpecialOffer000] ([GUID])
);
CREATE TABLE [POSSDSpecialOfferSlides000] (
    [GUID] uniqueidentifier NOT NULL,
    [SpecialOfferGUID] uniqueidentifier NULL,
    [FromQty] float NULL,
    [ToQty] float NULL,
    [DiscountValue] float NULL,
    PRIMARY KEY ([GUID]),
    FOREIGN KEY ([SpecialOfferGUID]) REFERENCES [POSSDSpecialOffer000] ([GUID])
);
